/*
 * Formats an int as hex with a "0x" prefix and four digits by default, so 255 gives "0x00FF"; zero
 * returns plain "0".
 */
namespace Garretor.CIM.Extensions;

public static class IntExtensions
{
    public static string ToHexString(this int val, string format = "X4")
    {
        if (val == 0)
        {
            return "0";
        }
        else
        {
            // Hex String
            return "0x" + val.ToString(format);
        }
    }
}
