using SVGImporter;
using UnityEngine;

/// <summary>
/// A status effect on a pawn for a while, shown by its icon in the pawn's duff indicator.
/// </summary>
public class Duff : ScriptableObject
{
    #region Fields

    [SerializeField]
    private SVGAsset _icon;

    /// <summary>
    /// Seconds the effect lasts.
    /// </summary>
    [SerializeField]
    private float _duration;

    #endregion

    #region Properties

    public SVGAsset Icon
    {
        get { return _icon; }
    }

    public float Duration
    {
        get { return _duration; }
    }

    #endregion
}
