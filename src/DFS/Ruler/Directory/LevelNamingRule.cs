/*
 * Produces one directory level name by concatenating the text of its arguments, with no separator,
 * after applying its case mode to each argument.
 */
using Garretor.CIM.DFS.Ruler.Content;
namespace Garretor.CIM.DFS.Ruler.Directory;
/// <summary>
/// 文件命名规则 - 级别节点
/// </summary>
public class LevelNamingRule : IDirectoryNamingRule
{
    protected object[] NamingArgs { get; }
    /// <summary>
    /// 格式化大小写 - 且优先级大于<see cref="ContentFormat.Separate"/>
    /// </summary>
    public FormatMode FormatMode { get; set; }

    /// <summary>
    /// 文件命名规则 - 级别节点
    /// </summary>
    /// <param name="namingArgs"></param>
    public LevelNamingRule(object[] namingArgs = null)
    {
        // A null argument array becomes an empty one, and Naming then returns an empty string.
        NamingArgs = namingArgs ?? Array.Empty<object>();
    }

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

        // For example, the arguments ["Line", 3] with Lowercase give 'line3'.
        return string.Join(string.Empty, names);
    }
}
