/*
 * Database row for one DFS file, tracking where the file was written locally, where it was
 * uploaded, and its upload status. The two path properties are get-only and computed from the
 * stored parts.
 */
using System;
using Garretor.Entities;

namespace Garretor.CIM.DFS.Storage.DatabaseStore;

/// <summary>
/// Maps this entity to the table named DFS.
/// </summary>
[FreeSql.DataAnnotations.Table(Name = "DFS")]
public class DFSEntity : Entity
{
    public DFSEntity()
    {

    }

    public DFSEntity(long id) : base(id)
    {

    }

    /// <summary>
    /// 本地文件生成(下载)根目录，例如：D:\BELTENEX\LocalDownloadBaseDirectory
    /// </summary>
    public string LocalDirectory { get; set; }

    /// <summary>
    /// 服务器根路径
    /// </summary>
    public string ServerDirectory { get; set; }

    /// <summary>
    /// FileName模板：Node-Line-Factory, 例如ARY-L6BLK-DJ，则FileName模板: ARY/L6BLK/DJ
    /// </summary>
    public string LocalPath { get; set; }

    /// <summary>
    /// 完整文件名，e.g. XOutput_AxisX.txt
    /// </summary>
    public string LocalFileName { get; set; }

    /// <summary>
    /// Panel ID
    /// </summary>
    public string PanelId { get; set; }

    /// <summary>
    /// Returns an empty string if any of the three parts is null or empty. The parts are
    /// concatenated with no separator added, so LocalDirectory and LocalPath must already end in
    /// one. Only LocalFileName has '/' turned into '\'.
    /// </summary>
    public string LocalFilePath
    {
        get
        {
            if (string.IsNullOrEmpty(LocalDirectory) ||
                string.IsNullOrEmpty(LocalPath) ||
                string.IsNullOrEmpty(LocalFileName))
                return string.Empty;


            // Example: "D:\Base\" + "ARY\L6\" + "sub/a.txt" gives "D:\Base\ARY\L6\sub\a.txt".
            return LocalDirectory + LocalPath + LocalFileName.Replace('/', '\\');
        }
    }

    public string ServerFilePath
    {
        get
        {
            if (string.IsNullOrEmpty(ServerDirectory) ||
                string.IsNullOrEmpty(LocalPath) ||
                string.IsNullOrEmpty(LocalFileName))
                return string.Empty;

            // A backslash is inserted after ServerDirectory, then every backslash becomes '/'.
            // Example: "dfs" + "\" + "ARY\L6\" + "a.txt" gives "dfs/ARY/L6/a.txt".
            var path = ServerDirectory + "\\" + LocalPath + LocalFileName;
            path = path.Replace('\\', '/');

            return path;
        }
    }

    public DfsStatus Status { get; set; }

    public string Message { get; set; }

    public string ServerIp { get; set; }

    public DateTime? UploadTime { get; set; }

    public string FileType { get; set; }
}
