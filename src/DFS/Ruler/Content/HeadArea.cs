/*
 * Holds the field names of the header line and renders them joined by the configured separator.
 * Each name can be checked against a regular expression when it is added. The case mode is applied
 * in ToString and written back into the stored names.
 */
using System.Text.RegularExpressions;
using Newtonsoft.Json;
namespace Garretor.CIM.DFS.Ruler.Content;

/// <summary>
/// 内容中头部表达式
/// </summary>
internal class HeadArea:IHeadArea
{
    private readonly List<string> _fieldNames = new List<string>();
    public IReadOnlyList<string> FieldNames => _fieldNames.AsReadOnly();
    /// <summary>
    /// 格式化大小写 - 且优先级大于<see cref="ContentFormat.Separate"/>
    /// </summary>
    public FormatMode FormatMode { get; set; }
    protected HeadAreaContentFormatOptions Options { get; }

    /// <summary>
    /// The parameterless constructor uses defaults: no name check and the '^' separator.
    /// </summary>
    public HeadArea():
        this(new HeadAreaContentFormatOptions())
    {
    }
    public HeadArea(HeadAreaContentFormatOptions options)
    {
        Options = options;
    }

    internal void AddFieldName(string fieldName)
    {
        CheckNaming(fieldName);
        _fieldNames.Add(fieldName);
    }

    /// <summary>
    /// 添加字段命名
    /// </summary>
    /// <param name="fieldNames"></param>
    internal void AddFieldNames(string[] fieldNames)
    {
        // Every name is checked before any is added, so one bad name throws and leaves the list
        // unchanged.
        CheckNaming(fieldNames);
        _fieldNames.AddRange(fieldNames);
    }

    /// <summary>
    /// 检查命名规范是否合规
    /// </summary>
    /// <param name="fieldName"></param>
    /// <returns></returns>
    /// <exception cref="InvalidOperationException"></exception>
    protected virtual void CheckNaming(string fieldName)
    {
        // Checking is off by default, and then any single name is accepted without a match.
        if (!Options.CheckNaming) return;
        
        // A new Regex is built on every call. With the default pattern ^[_A-Za-z0-9.]*$,
        // 'Lot_ID.1' and the empty string pass, while 'Lot-ID' throws InvalidOperationException.
        Regex regex = new Regex(Options.NamingPattern);
        if (!regex.IsMatch(fieldName))
        {
            throw new InvalidOperationException($"字段命名 <{fieldName}> 不符合正则规范 <{Options.NamingPattern}>");
        }
    }
    
    /// <summary>
    /// 检查命名规范是否合规
    /// </summary>
    /// <param name="fieldNames"></param>
    protected virtual void CheckNaming(string[] fieldNames)
    {
        fieldNames.ForEach(fieldName => CheckNaming(fieldName));
    }
    
    /// <summary>
    /// 转小写
    /// </summary>
    private void ToLower()
    {
        for (var i = 0; i < _fieldNames.Count; i++)
        {
            _fieldNames[i] = _fieldNames[i].ToLower();
        }
    }

    /// <summary>
    /// 转大写
    /// </summary>
    private void ToUpper()
    {
        for (var i = 0; i < _fieldNames.Count; i++)
        {
            _fieldNames[i] = _fieldNames[i].ToUpper();
        }
    }
    
    public override string ToString()
    {
        // Unlike DataArea, blank names are not replaced here, so when a case mode is set a null
        // name throws in ToLower or ToUpper.
        if (FormatMode == FormatMode.Lowercase)
        {
            ToLower();
        }
        else if(FormatMode == FormatMode.Capitalize)
        {
            ToUpper();
        }
        // With names ["Lot","Qty"] and the default separator, the header is 'Lot^Qty'.
        return string.Join(Options.Separate, _fieldNames);
    }
}
