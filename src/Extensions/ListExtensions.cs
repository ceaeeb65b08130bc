using System;
using System.Collections.Generic;

namespace Extensions.System.Colections
{
    /// <summary>
    /// Extension methods for lists.
    /// </summary>
    public static class ListExtensions
    {
        /// <summary>
        /// Converts every item, keeping the order of the source list.
        /// </summary>
        public static IList<U> ConvertItems<T, U>(this IList<T> items, Func<T, U> converter)
        {
            var result = new List<U>(items.Count);

            foreach (var item in items)
            {
                result.Add(converter(item));
            }

            return result;
        }
    }
}
