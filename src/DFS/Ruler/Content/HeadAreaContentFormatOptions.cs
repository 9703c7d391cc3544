using Newtonsoft.Json;

namespace Garretor.CIM.DFS.Ruler.Content;

/// <summary>
/// 内容命名规则 - 第一行标题内容
/// </summary>
public class HeadAreaContentFormatOptions:ContentFormat
{
    /// <summary>
    /// 检查命名
    /// </summary>
    public bool CheckNaming { get; set; } = false;
    /// <summary>
    /// 命名规范正则表达式
    /// </summary>
    public string NamingPattern { get; set; } = @"^[_A-Za-z0-9.]*$";
}
