using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace zalnomex.CallIt.Frontend.Extensions
{
    /// <summary>
    /// Bietet Erweiterungsmethoden für den ICollection-Type.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Fügt den angegebenen Bereich am Ende der Auflistung hinzu.
        /// </summary>
        /// <typeparam name="T">Typ.</typeparam>
        /// <param name="collection">Die Sammlung.</param>
        /// <param name="range">Die hinzuzufügenden Werte.</param>
        /// <param name="clearCollection">true, wenn die bestehende Auflistung geleert werden soll, andernfalls false.</param>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> range, bool clearCollection = false)
        {
            // The collection is emptied before range is enumerated, so a range that is a live
            // query over this same collection will already see it empty.
            if (clearCollection)
            {
                collection.Clear();
            }
            
            // Items are added one at a time in range order, and duplicates are kept.
            foreach (T item in range)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Tauscht die Werte zweier Elemente in der angegebenen Auflistung aus.
        /// </summary>
        /// <typeparam name="T">Typ.</typeparam>
        /// <param name="collection">Die Auflistung.</param>
        /// <param name="source">Der Wert, der getauscht werden soll.</param>
        /// <param name="desination">Der Wert, mit dem die Quelle getauscht werden soll.</param>
        public static void SwapItems<T>(this System.Collections.ObjectModel.Collection<T> collection, T source, T desination)
        {
            // Both positions are looked up before either write, so the second lookup still sees
            // the original layout. IndexOf returns the first occurrence only.
            int sourceIndex = collection.IndexOf(source);
            int destinationIndex = collection.IndexOf(desination);
            collection[sourceIndex] = desination;
            collection[destinationIndex] = source;
        }
    }
}
