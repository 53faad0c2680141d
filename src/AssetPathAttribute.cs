using UnityEngine;

/// <summary>
/// Marks a string field that holds the Resources path of an asset of the given type.
/// </summary>
public class AssetPathAttribute : PropertyAttribute
{
    public readonly System.Type AssetType;

    public AssetPathAttribute(System.Type assetType)
    {
        AssetType = assetType;
    }
}
