using UnityEngine;

/// <summary>
/// Marks a string field that holds the path of a streaming asset with the given extension.
/// </summary>
public class StreamingAssetsPathAttribute : PropertyAttribute
{
    public readonly string Extension;

    public StreamingAssetsPathAttribute(string extension)
    {
        Extension = extension;
    }
}
