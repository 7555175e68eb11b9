/*
 * Adds two collection helpers: appending a sequence, optionally after emptying the target, and
 * swapping the positions of two items found by equality.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace zalnomex.CallIt.Frontend.Extensions
{
    public static class CollectionExtensions
    {
        #region Instance methods

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> range, bool clearCollection = false)
        {
            if (clearCollection) collection.Clear();

            foreach (T t in range) collection.Add(t);
        }

        /// <summary>
        /// Only the first equal occurrence of each item moves; an item not present gives index -1,
        /// and the indexer then throws.
        /// </summary>
        public static void SwapItems<T>(this Collection<T> collection, T source, T desination)
        {
            int sourceIndex = collection.IndexOf(source);
            int destinationIndex = collection.IndexOf(desination);

            collection[sourceIndex] = desination;
            collection[destinationIndex] = source;
        }

        #endregion
    }
}
