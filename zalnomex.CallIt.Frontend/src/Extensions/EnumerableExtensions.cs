/*
 * Provides LINQ-style helpers: a sum and a maximum that return 0.0 for an empty source, an eager
 * per-element action, a lazy depth-first flattening of a tree, de-duplication by key, and a
 * recursive projection that rebuilds a tree. Traverse, Distinct and SelectTree run lazily,
 * yielding as the caller enumerates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace zalnomex.CallIt.Frontend.Extensions
{
    public static class EnumerableExtensions
    {
        public static double SumEmptyAware<TSource>(this IEnumerable<TSource> source, Func<TSource, double> selector)
        {
            if (!source.Any())
            {
                return 0.0;
            }

            return source.Select(selector).Sum();
        }

        public static double MaxEmptyAware<TSource>(this IEnumerable<TSource> source, Func<TSource, double> selector)
        {
            // Max on an empty double sequence throws, so empty input yields 0.0, while values {-2,
            // -5} still give -2.
            if (!source.Any())
            {
                return 0.0;
            }

            return source.Select(selector).Max();
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T element in source)
                action(element);
        }

        public static IEnumerable<TSource> Traverse<TSource>(this IEnumerable<TSource> source, Func<TSource, IEnumerable<TSource>> selector)
        {
            foreach (TSource item in source)
            {
                // Parents come before their descendants: A holding B, which holds C, yields A, B,
                // C.
                yield return item;

                IEnumerable<TSource> children = selector(item);

                // A null child list is treated as a leaf.
                if (children == null)
                    continue;

                foreach (TSource child in children.Traverse(selector))
                {
                    yield return child;
                }
            }
        }
        
        public static IEnumerable<TSource> Distinct<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            HashSet<TKey> seenKeys = new HashSet<TKey>();
            foreach (TSource element in source)
            {
                // Add returns false for a repeated key, so only the first element per key
                // survives.
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }

        public static IEnumerable<T2> SelectTree<T, T2>(this IEnumerable<T> source, Func<T, IEnumerable<T2>, T2> selector, Func<T, IEnumerable<T>> childSelector)
        {
            foreach (var item in source)
            {
                var children = childSelector(item);

                // The children are passed to the selector as a not-yet-enumerated projection.
                yield return selector(item, children.SelectTree(selector, childSelector));
            }
        }
    }
}
