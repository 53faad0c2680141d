using SVGImporter;
using SyradexSword;
using UnityEngine;

/// <summary>
/// Shows a sword in a carousel or in a hero's sword slot. It keeps the sword that the last drop
/// replaced, so the slot's owner can tell what a drop changed; a refill (a hero swap) replaces none.
/// A sword shown selected has been seen and is no longer new.
/// </summary>
public class CarouselSword : CarouselItem
{
    #region Fields

    [SerializeField]
    private SVGImage _graphic;

    /// <summary>
    /// Shows the level, counted from 1.
    /// </summary>
    [SerializeField]
    private TextLocalizer _level;

    [SerializeField]
    private GameObject _newBadge;

    private Sword _sword;
    private Sword _previousSword;

    #endregion

    #region Properties

    public override bool IsSelected
    {
        get { return base.IsSelected; }
        set
        {
            base.IsSelected = value;
            if (value && _sword && _sword.IsNewSword)
            {
                _sword.IsNewSword = false;
                UpdateInfo();
            }
        }
    }

    public override bool CanDrag
    {
        get { return IsSelected && _sword; }
    }

    #endregion

    #region Functions

    public Sword GetSword()
    {
        return _sword;
    }

    public Sword GetPreviousSword()
    {
        return _previousSword;
    }

    /// <summary>
    /// Empties the slot.
    /// </summary>
    public void UpdateItem()
    {
        UpdateItem(null);
    }

    public void UpdateItem(Sword sword)
    {
        _previousSword = IsDropping() ? _sword : sword;
        _sword = sword;

        UpdateInfo();
    }

    /// <summary>
    /// A drop swaps swords while the dragged one is carried.
    /// </summary>
    private static bool IsDropping()
    {
        return System.Array.Exists(FindObjectsOfType<CarouselItemDrag>(), drag => drag.HasDragObject());
    }

    /// <summary>
    /// Shows the sword's current state again, for example after an upgrade.
    /// </summary>
    public void UpdateInfo()
    {
        if (_graphic)
        {
            _graphic.vectorGraphics = _sword ? _sword.UiGraphic : null;
        }

        if (_level)
        {
            if (_sword)
            {
                _level.Localize(_sword.Level + 1);
            }
            else
            {
                _level.DynamicText = string.Empty;
            }
        }

        if (_newBadge)
        {
            _newBadge.SetActive(_sword && _sword.IsNewSword);
        }
    }

    #endregion
}
