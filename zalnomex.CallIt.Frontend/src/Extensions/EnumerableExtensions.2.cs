using System;
using System.Collections.Generic;
using System.Linq;

namespace zalnomex.CallIt.Frontend.Extensions
{
	public static class EnumerableExtensions
	{
		/// <summary>
		/// Sums the selected values of a sequence, returning 0 when the sequence is empty.
		/// </summary>
		public static double SumEmptyAware<TSource>(this IEnumerable<TSource> source, Func<TSource, double> selector)
		{
			if (source.Any() == false)
			{
				return 0;
			}

			return source.Select(selector).Sum();
		}

		/// <summary>
		/// Enumerable.Max() throws an InvalidOperationException on an empty sequence.
		/// This function returns 0 in that case instead.
		/// </summary>
		public static double MaxEmptyAware<TSource>(this IEnumerable<TSource> source, Func<TSource, double> selector)
		{
			// Max would throw on an empty sequence; Any reads the source once before Max reads it
			// again.
			if (source.Any() == false)
			{
				return 0;
			}

			return source.Select(selector).Max();
		}
		
		/// <summary>
		/// Enumerable does not come standard with a ForEach loop construct,
		/// so this runs the action for every item.
		/// </summary>
		public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
		{
			foreach (T item in source)
			{
				action(item);
			}
		}

		   /// <summary> 
		   /// This inspects every item in an enumerable structure (like linq to objects results,
		   /// SelectMany results, etc.) recursively to retrieve a flattened
		   /// summary of child enumerable properties. 
		   /// 
		   /// Summary: This traverses an entire IEnumerable RECURSIVELY, yielding each item before its children.
		   /// </summary> 
		   public static IEnumerable<TSource> Traverse<TSource>(this IEnumerable<TSource> source, Func<TSource, IEnumerable<TSource>>
		   selector)
		   { 
			  // traverse the top level 
	 
			  foreach (TSource item in source) { 
	 
					yield return item; 
	 
			  // now traverse and recurse through the results of selector(item) 
	 
					var children = selector(item); 

					// A null from the selector counts as a leaf, so that branch ends instead of
					// throwing.
					if (children != null)
					{ 
						// Yields depth-first in pre-order: parent A with child B and sibling C
						// gives A, B, C.
						foreach (TSource child in children.Traverse(selector))
						{
						   yield return child; 
						}
					} 
			  } 
		   } 

		   /// <summary> 
		   /// Get distinct items that aren't necessarily primitive values by specifying a key
		   /// selector. 
		   /// </summary> 
		   public static IEnumerable<TSource> Distinct<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey>
		   keySelector)
		   { 
			  HashSet<TKey> seen = new HashSet<TKey>(); 
	 
			  foreach (TSource item in source) { 
	 
					// Add returns false for a key already seen, so only the first item per key
					// passes, in source order.
					if (seen.Add(keySelector(item)))
					{
					   yield return item;
					} 
			  } 
		   } 

		   /// <summary> 
		   /// This goes through a recursive structure. For each item the selector is called with
		   /// the item and the mapped sequence of its children.
		   /// </summary> 
		   public static IEnumerable<T2> SelectTree<T, T2>(this IEnumerable<T> source, Func<T, IEnumerable<T2>, T2> selector, Func<T, IEnumerable<T>> childSelector)
		   { 
			  foreach (var item in source) { 
	 
					var children = childSelector(item);
	 
					// Leaves need an empty sequence, not null, since the foreach throws on null.
					// Mapping is lazy and runs only if the selector enumerates mappedChildren.
					IEnumerable<T2> mappedChildren = children.SelectTree(selector, childSelector);

					yield return selector(item, mappedChildren); 
			  } 
		   } 
	}
}
