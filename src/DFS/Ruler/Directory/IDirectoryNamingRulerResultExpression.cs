namespace Garretor.CIM.DFS.Ruler.Directory;

/// <summary>
/// 目录命名规则表达式
/// </summary>
public interface IDirectoryNamingRulerResultExpression : INamingRulerResultExpression
{
}
