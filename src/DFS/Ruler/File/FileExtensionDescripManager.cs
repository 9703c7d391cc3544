namespace Garretor.CIM.DFS.Ruler.File;

/// <summary>
/// 日志文件后缀名管理类
/// </summary>
internal class FileExtensionDescripManager
{

}
