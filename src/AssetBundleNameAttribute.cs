using UnityEngine;

/// <summary>
/// Marks a string field that holds an asset bundle name.
/// </summary>
public class AssetBundleNameAttribute : PropertyAttribute
{
}
