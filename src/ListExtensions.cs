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

    /// <summary>
    /// Puts the elements in a random order, in place (Fisher-Yates).
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T swap = list[i];
            list[i] = list[j];
            list[j] = swap;
        }
    }
}
