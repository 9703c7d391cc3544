namespace Garretor.CIM.DFS.Ruler.File;

/// <summary>
/// 文件命名规则 - 每条规则为文件名的一节
/// </summary>
public interface IFileNamingRule : INamingRule
{
}
