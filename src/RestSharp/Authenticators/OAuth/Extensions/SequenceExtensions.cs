using System;
using System.Collections.Generic;

namespace RestSharp.Authenticators.OAuth.Extensions
{
    /// <summary>
    /// ForEach on any sequence, for the callers that import this namespace (the package's own one is
    /// not public).
    /// </summary>
    public static class SequenceExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }
    }
}
