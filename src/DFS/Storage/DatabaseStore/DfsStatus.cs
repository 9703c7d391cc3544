/*
 * Upload state of a DFS record: 0 unprocessed, 1 uploaded successfully, 2 attempted but failed.
 * The values are explicit, so reordering members does not change the stored numbers.
 */
using Garretor.CIM.DFS.Storage.LocalStore;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace Garretor.CIM.DFS.Storage.DatabaseStore;

public enum DfsStatus
{
    [Description("未处理")]
    Unprocessed = 0,
    [Description("已上传且成功")]
    UploadedAndSucceeded = 1,
    [Description("已请求但失败")]
    UploadedButFailed = 2
}
