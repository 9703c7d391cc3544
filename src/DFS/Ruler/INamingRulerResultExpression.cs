namespace Garretor.CIM.DFS.Ruler;
/// <summary>
///  命名规则表达式
/// </summary>
public interface INamingRulerResultExpression 
{
    /// <summary>
    /// Name parts only; FtpDataTransfer sends ToString of the expression, not this array.
    /// </summary>
    string[] Names { get; }
}
