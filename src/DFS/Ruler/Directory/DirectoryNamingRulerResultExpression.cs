namespace Garretor.CIM.DFS.Ruler.Directory;

/// <summary>
/// 目录命名解析表达式
/// </summary>
internal class DirectoryNamingRulerResultExpression : IDirectoryNamingRulerResultExpression
{
    /// <summary>
    /// Backslash is used as a literal separator rather than Path.DirectorySeparatorChar.
    /// </summary>
    public const string NamigSeperator = "\\";

    /// <summary>
    /// 目录层级命名
    /// </summary>
    public string[] Names { get; }

    public DirectoryNamingRulerResultExpression(string[] names)
    {
        Names = names;
    }

    public override string ToString()
    {
        // The trailing empty join adds a final backslash, so ["A","B"] gives "A\\B\\". With no
        // names, the result is just "\\".
        return string.Join(NamigSeperator, string.Join(NamigSeperator, Names), string.Empty);
    }
}
