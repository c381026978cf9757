/*
 * Tests a sequence for emptiness through Any, which stops at the first element.
 */
using System.Collections.Generic;
using System.Linq;

public static class EnumerableExtensions
{
    public static bool IsEmpty<T>(this IEnumerable<T> source)
    {
        return !source.Any();
    }

    public static bool IsNotEmpty<T>(this IEnumerable<T> source)
    {
        return source.Any();
    }
}
