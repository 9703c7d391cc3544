/*
 * Parses strings to numbers, returning 0 for null, empty or whitespace input instead of throwing.
 */
using System;

namespace Garretor.CIM.Extensions;

public static class StringExtensions
{
    /// <summary>
    /// 十六进制数字字符串转int32类型
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static int ToInt32(this string str)
    {
        if (string.IsNullOrWhiteSpace(str) == true)
        {
            return 0;
        }
        else
        {
            // Parsed as base 16, so "1A" gives 26 and "10" gives 16; text that is not hex throws.
            return Convert.ToInt32(str, 16);
        }
    }

    /// <summary>
    /// 字符串转Float类型
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static float ToFloat(this string str)
    {
        if (string.IsNullOrWhiteSpace(str) == true)
        {
            return 0;
        }
        else
        {
            // Uses the current culture's number format, so the accepted decimal separator depends
            // on the machine's settings.
            return Convert.ToSingle(str);
        }
    }
}
