using UnityEngine;

/// <summary>
/// Marks a string field that holds a URL.
/// </summary>
public class UrlFieldAttribute : PropertyAttribute
{
}
