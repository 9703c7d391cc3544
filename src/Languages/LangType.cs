/*
 * Languages the app can load; each member name is also the JSON file name.
 */
using System.ComponentModel;

namespace Garretor.CIM.Languages;

public enum LangType : ushort
{
    [Description("简体中文")]
    CN = 0,

    [Description("English")]
    EN = 1,

    [Description("繁體中文")]
    TS = 2
}
