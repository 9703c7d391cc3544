/*
 * Holds the separator placed between fields on one line; the default is '^'.
 */
using Newtonsoft.Json;

namespace Garretor.CIM.DFS.Ruler.Content;

public class ContentFormat
{
    /// <summary>
    /// 单行内容分隔符
    /// </summary>
    public string Separate { get; set; } = "^";
}
