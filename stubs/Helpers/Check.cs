// Stand-in for the maker's argument-check helper, in the Garretor namespace that every caller sees.
namespace Garretor;

public static class Check
{
    /// <summary>
    /// 值为 null 时抛出 ArgumentNullException，否则返回该值
    /// </summary>
    public static T NotNull<T>(T value, string parameterName)
    {
        if (value == null)
        {
            throw new ArgumentNullException(parameterName);
        }
        return value;
    }
}
