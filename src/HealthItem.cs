/*
 * Defines a health item as an asset edited in the inspector, whose display texts come from the
 * localizer through keys built from _tag. Only CarryAmount is written to and read from an Archive;
 * every other value is set on the asset.
 */
#region Using Directives
using System;
using SVGImporter;
using UnityEngine;
using RSG;
#endregion

[CreateAssetMenu]
public class HealthItem : ScriptableObject, IArchivable
{
    #region Fields

    [SerializeField]
    private string _tag;

    [SerializeField]
    private HealthType _healthType;

    [SerializeField]
    private SVGAsset _graphic;

    [SerializeField]
    private SVGAsset _icon;

    [SerializeField]
    private int _baseCost;
    /// <summary>
    /// The inspector limits this value to the range 0 to 1.
    /// </summary>
    [SerializeField, Range(0, 1)]
    private float _amountOfEffect;

    #endregion

    #region Properties

    /// <summary>
    /// The number the player carries; this is the only state that Save and Load persist.
    /// </summary>
    public int CarryAmount
    {
        get; set;
    }

    public string ItemName
    {
        // Builds the localization key from the tag, so a tag of potion gives "[potion_name]".
        get { return Localizer.Localize("[" + _tag + "_name]"); }
    }

    public string ItemDescription
    {
        get { return Localizer.Localize("[" + _tag + "_description]"); }
    }

    public string ItemHeader
    {
        get { return Localizer.Localize("[" + _tag + "_header]"); }
    }

    public HealthType HealthType
    {
        get { return _healthType; }
    }

    public SVGAsset Graphic
    {
        get { return _graphic; }
    }

    public SVGAsset Icon
    {
        get { return _icon; }
    }

    public int BaseCost
    {
        get { return _baseCost; }
    }

    public float Effectiveness
    {
        get { return _amountOfEffect; }
    }

    #endregion

    #region IArchivable members

    public void Load(Archive archive)
    {
        CarryAmount = archive.LoadInt("carryAmount");
    }

    public void Save(Archive archive)
    {
        archive.Save("carryAmount", CarryAmount);
    }

    #endregion

    public string GetHealthType()
    {
        // Adventuring items get the health text; any other HealthType gets the revive text.
        if (_healthType == HealthType.Adventuring)
            return Localizer.Localize("[item_type_health_text]");
        else
            return Localizer.Localize("[item_type_revice_text]");
    }
}
