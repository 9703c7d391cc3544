namespace Garretor.CIM.DFS.Storage.DatabaseStore;

/// <summary>
/// Input for the first save of a generated file before it is uploaded.
/// </summary>
public class DFSLocalRecordModel
{

    /// <summary>
    /// 本地文件生成(下载)根目录，例如：D:\BELTENEX\LocalDownloadBaseDirectory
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
    /// 上传文件到MES服务器时的状态
    /// </summary>
    public DfsStatus Status { get; set; }

    public string FileType { get; set; }
}
