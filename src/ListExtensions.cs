using System.Collections.Generic;

/// <summary>
/// Helpers for lists and arrays.
/// </summary>
public static class ListExtensions
{
    /// <summary>
    /// A random element; throws on an empty list.
    /// </summary>
    public static T PickElement<T>(this IList<T> list)
    {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }
}
