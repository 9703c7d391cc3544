/*
 * Transfer object returned by DFSDatabaseManager. It copies the stored fields of a DFS row and
 * recomputes the local and server paths with the same rules as the entity.
 */
using System;

namespace Garretor.CIM.DFS.Storage.DatabaseStore;

public class DFSModel
{
    /// <summary>
    /// Primary key of the row this model was copied from.
    /// </summary>
    public long Id { get; set; }

    /// <summary>
    /// 服务器根路径
    /// </summary>
    public string ServerDirectory { get; set; }

    /// <summary>
    /// 本地文件生成(下载)根目录
    /// </summary>
    public string LocalDirectory { get; set; }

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
    /// Empty when any part is missing. The parts are joined with no separator, so LocalDirectory
    /// and LocalPath must end in one, and only LocalFileName has '/' replaced by '\'.
    /// </summary>
    public string LocalFilePath
    {
        get
        {
            if (string.IsNullOrEmpty(LocalDirectory) ||
                string.IsNullOrEmpty(LocalPath) ||
                string.IsNullOrEmpty(LocalFileName))
                return string.Empty; 


            // Example: "D:\Base\" + "ARY\" + "x/y.txt" gives "D:\Base\ARY\x\y.txt".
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

            // Adds one backslash after ServerDirectory, then turns every backslash into '/'. For
            // example, "srv" + "\" + "ARY\" + "y.txt" gives "srv/ARY/y.txt".
            var path = ServerDirectory + "\\" + LocalPath + LocalFileName;
            path = path.Replace('\\', '/');

            return path;
        }
    }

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
