namespace Garretor.CIM.DFS.Ruler;

/// <summary>
///     DataArea格式化模式
/// </summary>
public enum FormatMode
{
    /// <summary>
    /// Ignore is value 0, so an unset FormatMode means Ignore.
    /// </summary>
    Ignore,
    Lowercase,
    Capitalize
}
