namespace Garretor.CIM.DFS.Ruler.Directory;

/// <summary>
/// 目录命名规则 - 每条规则为一级目录
/// </summary>
public interface IDirectoryNamingRule : INamingRule
{
}
