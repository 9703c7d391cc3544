/*
 * Holds one header area and one or more data areas and renders them as text: the header comes
 * first, then each data area on its own line, all joined by Environment.NewLine.
 */
using Newtonsoft.Json;
namespace Garretor.CIM.DFS.Ruler.Content;

/// <summary>
/// 内容表达式
/// </summary>
internal class ContentExpression:IContentExpression
{
    /// <summary>
    /// 头部
    /// </summary>
    public IHeadArea HeadArea { get; }
    /// <summary>
    /// 数据区
    /// </summary>
    public IDataArea[] DataAreas { get; }
    /// <summary>
    /// ctor
    /// </summary>
    /// <param name="headArea"></param>
    /// <param name="dataArea"></param>
    public ContentExpression(IHeadArea headArea,
        IDataArea dataArea)
    {
        this.HeadArea = headArea;
        DataAreas = new[] {dataArea};
    }

    public ContentExpression(IHeadArea headArea,
        IDataArea[] dataAreas)
    {
        this.HeadArea = headArea;
        DataAreas = dataAreas;
    }

    public override string ToString()
    {
        // Slot 0 holds the header, so data area i goes to slot i+1. For example, two data areas
        // give three lines.
        var length = DataAreas.Length + 1;
        var line = new string[length];
        line[0] = HeadArea.ToString();
        for (int i = 1; i < length; i++)
        {
            line[i] = DataAreas[i - 1].ToString();
        }

        return string.Join(Environment.NewLine, line);
    }
}
