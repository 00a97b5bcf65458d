using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public static class ComponentExtensions
{
	/// <summary>
	/// Every component of type T (a class or an interface) on the object and its descendants,
	/// inactive ones included.
	/// </summary>
	public static IEnumerable<T> FindComponentsInDescendents<T>(this Component c)
	{
		return c.gameObject.FindComponentsInDescendents<T>();
	}

	public static IEnumerable<T> FindComponentsInDescendents<T>(this GameObject go)
	{
		return go.GetComponentsInChildren<Component>(true).OfType<T>();
	}

	/// <summary>
	/// The first such component, or null when there is none.
	/// </summary>
	public static T FindComponentInDescendents<T>(this Component c)
	{
		return c.FindComponentsInDescendents<T>().FirstOrDefault();
	}

	/// <summary>
	/// Every descendant (at any depth, not the transform itself) with the given name.
	/// </summary>
	public static IEnumerable<Transform> FindAllInChildren(this Transform t, string name)
	{
		foreach (Transform child in t)
		{
			if (child.name == name)
				yield return child;
			foreach (Transform match in child.FindAllInChildren(name))
				yield return match;
		}
	}
}
