using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
    /// <summary>
    /// IndexOf with a predicate, for the callers that import this namespace (the package's own one is
    /// not public).
    /// </summary>
    public static class SequenceIndexExtensions
    {
        /// <summary>
        /// The index of the first element that matches, or -1.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            var index = 0;
            foreach (var item in items)
            {
                if (predicate(item))
                    return index;
                index++;
            }
            return -1;
        }
    }
}
