namespace Garretor.CIM.DFS.Ruler.File;
/// <summary>
/// 文件命名规则 - 级别节点
/// </summary>
public class SectionNamingRule : IFileNamingRule
{
    protected object[] NamingArgs { get; }
    public FormatMode FormatMode { get; set; }

    /// <summary>
    /// When namingArgs is null, the rule has no arguments and names an empty section.
    /// </summary>
    public SectionNamingRule(object[] namingArgs = null)
    {
        NamingArgs = namingArgs ?? Array.Empty<object>();
    }

    /// <summary>
    /// Arguments are concatenated with no separator, so (\"A\", 1) gives \"A1\"; any null argument
    /// throws.
    /// </summary>
    public string Naming()
    {
        var names = new string[NamingArgs.Length];
        for (int i = 0; i < NamingArgs.Length; i++)
        {
            if (FormatMode == FormatMode.Lowercase)
            {
                names[i] = NamingArgs[i].ToString().ToLower();
            }
            else if (FormatMode == FormatMode.Capitalize)
            {
                names[i] = NamingArgs[i].ToString().ToUpper();
            }
            else
            {
                names[i] = NamingArgs[i].ToString();
            }
        }

        return string.Join(string.Empty, names);
    }
}
