/*
 * Holds one language's translation table and the JSON shape it is read from. LanguageHelper
 * deserializes a JsonData for each language file and copies every trimmed pair into a DataDicty,
 * which callers then query by key.
 */
using System.Collections.Generic;

namespace Garretor.CIM.Languages;

public class DataDicty
{
    /// <summary>
    /// 是否存在语言文件
    /// </summary>
    public bool ExistLang { get; set; } = false;

    /// <summary>
    /// 语言字典
    /// </summary>
    private readonly Dictionary<string, string> _dicty;

    public DataDicty()
    {
        this._dicty = new Dictionary<string, string>();
    }

    /// <summary>
    /// 添加键值对
    /// </summary>
    public void AddData(string key, string value)
    {
        // New keys are inserted and existing ones overwritten, so a later duplicate wins; unlike
        // the object overload, this one also stores empty or blank values.
        if (!this._dicty.ContainsKey(key))
        {
            this._dicty.Add(key, value);
        }
        else
        {
            this._dicty[key] = value;
        }
    }

    /// <summary>
    /// 添加键值对
    /// </summary>
    public void AddData(object objKey, object objValue)
    {
        // Null inputs, and keys or values whose ToString is empty or whitespace, are skipped, so
        // this overload never blanks an existing entry.
        if (objKey != null && objValue != null)
        {
            string key = objKey.ToString();
            string value = objValue.ToString();

            if (!string.IsNullOrWhiteSpace(key) && !string.IsNullOrWhiteSpace(value))
            {
                if (!this._dicty.ContainsKey(key))
                {
                    this._dicty.Add(key, value);
                }
                else
                {
                    this._dicty[key] = value;
                }
            }
        }
    }

    public string this[string key]
    {
        get
        {
            if (this._dicty.ContainsKey(key))
            {
                return this._dicty[key];
            }
            else
            {
                // A missing key yields an empty string instead of throwing, so untranslated text
                // shows as blank.
                return string.Empty;
            }
        }
    }
}

public class JsonData
{
    /// <summary>
    /// 缩写，语言简短注释
    /// </summary>
    public string Abbreviation { get; set; } = string.Empty;

    /// <summary>
    /// 语言字典
    /// </summary>
    public Dictionary<string, string> Dictys { get; set; } = new Dictionary<string, string>();
}
