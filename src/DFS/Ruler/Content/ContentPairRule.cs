/*
 * Collects named fields as key-value pairs and builds a content expression with one header line of
 * keys and one data line of values.
 */
namespace Garretor.CIM.DFS.Ruler.Content;

/// <summary>
/// 键值对 模式<br/>
/// 格式：字段1:字段值;字段2:字段值
/// </summary>
public class ContentPairRule : ContentRuleBase, IContentRule
{
    protected ContentFormatOptions Options { get; }
    private readonly Dictionary<string, string> _fields = new();
    
    public ContentPairRule(ContentFormatOptions options)
    {
        Options = options;
    }

    public void AddField(KeyValuePair<string, string> field)
    {
        // 字段已存在则替换其值
        if (_fields.ContainsKey(field.Key))
        {
            // A repeated key overwrites its value instead of adding a second entry, so names and
            // values always have the same count.
            _fields[field.Key] = field.Value;
        }
        else
        {
            _fields.Add(field.Key, field.Value);
        }
    }

    public void AddFields(List<KeyValuePair<string, string>> fields)
    {
        foreach (var field in fields)
        {
            AddField(field);
        }
    }

    public override IContentExpression Build()
    {
        var headArea = new HeadArea(Options.HeadArea)
        {
            FormatMode = HeaderFormatMode
        };
        var dataArea = new DataArea(Options.DataArea)
        {
            FormatMode = DataFormatMode
        };
        // Keys and Values of the same dictionary enumerate in matching order, so name i lines up
        // with value i.
        headArea.AddFieldNames(_fields.Keys.ToArray());
        dataArea.AddFieldValues(_fields.Values.ToArray());
        return new ContentExpression(headArea, dataArea);
    }
}
