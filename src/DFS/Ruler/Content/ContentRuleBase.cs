/*
 * Declares Build for subclasses and holds the case modes for header and data lines.
 */
namespace Garretor.CIM.DFS.Ruler.Content;

public abstract class ContentRuleBase:IContentRule
{
    public abstract IContentExpression Build();
    public FormatMode HeaderFormatMode { get; set; }
    public FormatMode DataFormatMode { get; set; } 
}
