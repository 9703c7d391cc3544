// Stand-in for the maker's collection helpers, in System.Collections.Generic where the callers
// look for them: ForEach over arrays, collections and dictionaries, and JoinAsString.
namespace System.Collections.Generic;

public static class EnumerableHelpers
{
    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (var item in source)
        {
            action(item);
        }
    }

    public static string JoinAsString(this IEnumerable<string> source, string separator)
    {
        return string.Join(separator, source);
    }
}
