namespace Garretor.CIM.DFS.Ruler.Directory;

/// <summary>
/// 目录命名解析表达式
/// </summary>
internal class DirectoryNamingRulerResultExpression : IDirectoryNamingRulerResultExpression
{
    /// <summary>
    /// 目录层级分隔符 (Path.DirectorySeparatorChar)
    /// </summary>
    public static readonly string NamingSeparator = Path.DirectorySeparatorChar.ToString();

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
        // The trailing empty join adds a final separator, so ["A","B"] gives "A\\B\\" on Windows
        // and "A/B/" elsewhere. With no names, the result is just the separator.
        return string.Join(NamingSeparator, string.Join(NamingSeparator, Names), string.Empty);
    }
}
