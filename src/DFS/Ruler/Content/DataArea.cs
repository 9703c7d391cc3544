/*
 * Holds the values of one data line and renders them with the configured separator. ToString first
 * replaces blank values with the empty-value placeholder and then applies the case mode. Both
 * changes are written back into the stored list, so FieldValues shows them afterwards.
 */
using Newtonsoft.Json;
namespace Garretor.CIM.DFS.Ruler.Content;

/// <summary>
/// 内容中每行数据部分表达式
/// </summary>
internal class DataArea:IDataArea
{
    private readonly List<string> _fieldValues = new List<string>();
    public IReadOnlyList<string> FieldValues => _fieldValues.AsReadOnly();
    /// <summary>
    /// 格式化大小写 - 且优先级大于<see cref="ContentFormat.Separate"/>
    /// </summary>
    public FormatMode FormatMode { get; set; }
    protected DataAreaContentFormatOptions Options { get; }
    /// <summary>
    /// The parameterless constructor uses default options: the '^' separator and '***' for blank
    /// values.
    /// </summary>
    public DataArea():
        this(new DataAreaContentFormatOptions())
    {
    }
    public DataArea(DataAreaContentFormatOptions options)
    {
        Options = options;
    }

    internal void AddFieldValue(string fieldValue)
    {
        _fieldValues.Add(fieldValue);
    }

    internal void AddFieldValues(string[] fieldValues)
    {
        _fieldValues.AddRange(fieldValues);
    }

    /// <summary>
    /// 将空白内容替换为 <see cref="DataAreaContentFormatOptions.ReplaceStringsForEmpty"/>
    /// </summary>
    private void ReplaceBlank()
    {
        for (int i = 0; i < _fieldValues.Count; i++)
        {
            var fieldValue = _fieldValues[i];
            // Null, empty and whitespace-only values all count as blank. For example, with default
            // options ["A", " ", null] becomes ["A", "***", "***"].
            if (string.IsNullOrWhiteSpace(fieldValue))
            {
                fieldValue = Options.ReplaceStringsForEmpty;
            }
            _fieldValues[i] = fieldValue;
        }
    }
    
    /// <summary>
    /// 转小写
    /// </summary>
    private void ToLower()
    {
        for (var i = 0; i < _fieldValues.Count; i++)
        {
            _fieldValues[i] = _fieldValues[i].ToLower();
        }
    }

    /// <summary>
    /// 转大写
    /// </summary>
    private void ToUpper()
    {
        for (var i = 0; i < _fieldValues.Count; i++)
        {
            _fieldValues[i] = _fieldValues[i].ToUpper();
        }
    }

    public override string ToString()
    {
        // Blanks are replaced before the case conversion, so the placeholder is converted as well,
        // and null values are replaced before they reach ToLower or ToUpper.
        ReplaceBlank();
        if (FormatMode == FormatMode.Lowercase)
        {
            ToLower();
        }
        else if(FormatMode == FormatMode.Capitalize)
        {
            ToUpper();
        }
        // With values ["a","b"] and the default separator, the line is "a^b". Any other case mode
        // leaves the values as they are.
        return string.Join(Options.Separate, _fieldValues);
    }
}
