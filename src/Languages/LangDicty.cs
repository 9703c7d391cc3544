/*
 * Maps each language to its translation table. Re-adding a language replaces its table, and
 * looking up an unloaded language returns an empty table whose lookups all yield empty strings.
 */
using System.Collections.Generic;

namespace Garretor.CIM.Languages;

public class LangDicty
{
    /// <summary>
    /// 语言字典
    /// </summary>
    private readonly Dictionary<LangType, DataDicty> _dicty;

    public LangDicty()
    {
        this._dicty = new Dictionary<LangType, DataDicty>();
    }

    /// <summary>
    /// 添加键值对
    /// </summary>
    public void AddData(LangType key, DataDicty value)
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

    public DataDicty this[LangType key]
    {
        get
        {
            if (this._dicty.ContainsKey(key))
            {
                return this._dicty[key];
            }
            else
            {
                // The empty table is not stored, so every miss creates a new one with ExistLang
                // false.
                return new DataDicty();
            }
        }
    }
}
