using UnityEngine;

/// <summary>
/// Helpers for transforms.
/// </summary>
public static class TransformExtensions
{
    /// <summary>
    /// Destroys every child object; as with any Destroy, they are gone at the end of the frame.
    /// </summary>
    public static void DestroyAllChildren(this Transform transform)
    {
        foreach (Transform child in transform)
        {
            Object.Destroy(child.gameObject);
        }
    }
}
