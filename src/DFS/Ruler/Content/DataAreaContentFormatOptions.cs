using Newtonsoft.Json;

namespace Garretor.CIM.DFS.Ruler.Content;

public class DataAreaContentFormatOptions:ContentFormat
{
    /// <summary>
    /// 替换空白内容
    /// </summary>
    public string ReplaceStringsForEmpty { get; set; } = "***";
}
