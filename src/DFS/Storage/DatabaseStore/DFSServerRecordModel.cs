using System;

namespace Garretor.CIM.DFS.Storage.DatabaseStore;

/// <summary>
/// Upload result for a panel's file; PanelId and FileType select the record to update.
/// </summary>
public class DFSServerRecordModel
{
    /// <summary>
    /// 服务器根路径
    /// </summary>
    public string ServerDirectory { get; set; }

    /// <summary>
    /// Panel ID
    /// </summary>
    public string PanelId { get; set; }

    /// <summary>
    /// 上传文件到MES服务器时的状态
    /// </summary>
    public DfsStatus Status { get; set; }

    /// <summary>
    /// 回过来的消息(Status描述)
    /// </summary>
    public string Message { get; set; }

    /// <summary>
    /// 上传文件到那一台MES DFS服务器的IP
    /// </summary>
    public string ServerIp { get; set; }

    /// <summary>
    /// 上传时间
    /// </summary>
    public DateTime? UploadTime { get; set; }

    public string FileType { get; set; }
}
