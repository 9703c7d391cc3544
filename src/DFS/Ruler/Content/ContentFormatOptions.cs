/*
 * Groups the header-line options and the data-line options. Both start as fresh default instances,
 * so neither is null unless it is set so.
 */
using Newtonsoft.Json;
namespace Garretor.CIM.DFS.Ruler.Content;

public class ContentFormatOptions
{
    /// <summary>
    /// 第一行标题内容规则
    /// </summary>
    public HeadAreaContentFormatOptions HeadArea { get; set; } = new HeadAreaContentFormatOptions();
    /// <summary>
    /// 数据部分内容规则
    /// </summary>
    public DataAreaContentFormatOptions DataArea { get; set; } = new DataAreaContentFormatOptions();
}
