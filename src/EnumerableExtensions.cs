using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public static class EnumerableExtensions
{
	/// <summary>
	/// The element whose key is smallest (the first of equals); default(T) when empty.
	/// </summary>
	public static T MinBy<T, K>(this IEnumerable<T> source, Func<T, K> key)
	{
		return Best(source, key, -1);
	}

	/// <summary>
	/// The element whose key is largest (the first of equals); default(T) when empty. For example
	/// {-90, 40}.MaxBy(Mathf.Abs) is -90.
	/// </summary>
	public static T MaxBy<T, K>(this IEnumerable<T> source, Func<T, K> key)
	{
		return Best(source, key, 1);
	}

	static T Best<T, K>(IEnumerable<T> source, Func<T, K> key, int sign)
	{
		var comparer = Comparer<K>.Default;
		T best = default(T);
		K bestKey = default(K);
		bool first = true;
		foreach (T item in source)
		{
			K k = key(item);
			if (first || sign * comparer.Compare(k, bestKey) > 0)
			{
				best = item;
				bestKey = k;
				first = false;
			}
		}
		return best;
	}

	/// <summary>
	/// The index of the largest element (the first of equals); -1 when empty.
	/// </summary>
	public static int MaxIndex<T>(this IEnumerable<T> source)
	{
		var comparer = Comparer<T>.Default;
		int best = -1;
		T bestValue = default(T);
		int i = 0;
		foreach (T item in source)
		{
			if (best < 0 || comparer.Compare(item, bestValue) > 0)
			{
				best = i;
				bestValue = item;
			}
			i++;
		}
		return best;
	}

	/// <summary>
	/// The sum of the products of matching elements; the longer sequence's extra elements count 0.
	/// </summary>
	public static int InnerProduct(this IEnumerable<int> a, IEnumerable<int> b)
	{
		return a.Zip(b, (x, y) => x * y).Sum();
	}

	/// <summary>
	/// The bounds enclosing all the given bounds; empty bounds at the origin when there are none.
	/// </summary>
	public static Bounds Encapsulate(this IEnumerable<Bounds> bounds)
	{
		Bounds result = new Bounds();
		bool first = true;
		foreach (Bounds b in bounds)
		{
			if (first)
				result = b;
			else
				result.Encapsulate(b);
			first = false;
		}
		return result;
	}
}
