/*
 * Small generic helpers: list edits that treat a list as a set or shift its elements, named
 * arithmetic functions that can be passed as delegates, and W, which runs an action on a value and
 * returns that value for chaining.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public static class ListExtensions
{
	public static void Swap<T>(ref T a, ref T b)
	{
		T tmp = a;
		a = b;
		b = tmp;
	}
	
	/// <summary>
	/// Uses a linear Contains check, so each add scans the list and duplicates are skipped.
	/// </summary>
	public static void SetAdd<T>(this IList<T> list, T el)
	{
		if (!list.Contains(el))
			list.Add(el);
	}

	public static void SetAdd<T>(this IList<T> list, T el, IEqualityComparer<T> comparer)
	{
		if (!list.Contains(el, comparer))
			list.Add(el);
	}
	
	/// <summary>
	/// Moves each element count places toward the front and fills the tail with default, so
	/// [a,b,c,d] shifted by 1 becomes [b,c,d,default]. A count of at least the list length clears
	/// every slot.
	/// </summary>
	public static void ShiftLeft<T>(this IList<T> list, int count)
	{
		int i;
		for (i = 0; i < list.Count - count; i++)
			list[i] = list[i+count];
		for (; i < list.Count; i++)
			list[i] = default(T);
	}

	/// <summary>
	/// The mirror of ShiftLeft: [a,b,c,d] shifted by 1 becomes [default,a,b,c].
	/// </summary>
	public static void ShiftRight<T>(this IList<T> list, int count)
	{
		int i;
		for (i = list.Count - 1; i >= count; i--)
			list[i] = list[i-count];
		for (; i >= 0; i--)
			list[i] = default(T);
	}
}

public static class Operators
{
	public static double Sum(double a, double b) { return a+b; }
	public static float Sum(float a, float b) { return a+b; }
	public static int Sum(int a, int b) { return a+b; }
	public static double Difference(double a, double b) { return a-b; }
	public static float Difference(float a, float b) { return a-b; }
	public static int Difference(int a, int b) { return a-b; }
	public static double Multiply(double a, double b) { return a*b; }
	public static float Multiply(float a, float b) { return a*b; }
	public static int Multiply(int a, int b) { return a*b; }
}

public static class Monad
{
	public static T W<T>(this T obj, Action<T> f)
	{
		f(obj);
		return obj;
	}
}
