using SVGImporter;
using SyradexSword;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a health item and how many the player carries; using one on a hero applies its effect and
/// takes one from the stock.
/// </summary>
public class CarouselHealthItem : CarouselItem
{
    #region Fields

    [SerializeField]
    private SVGImage _graphic;

    [SerializeField]
    private Text _amount;

    private HealthItem _healthItem;

    #endregion

    #region Properties

    public override bool CanDrag
    {
        get { return IsSelected && _healthItem && _healthItem.CarryAmount > 0; }
    }

    #endregion

    #region Functions

    public HealthItem GetHealthItem()
    {
        return _healthItem;
    }

    /// <summary>
    /// Shows the item, dragged out onto the drag canvas.
    /// </summary>
    public void LinkCarousel(HealthItem healthItem, Transform dragCanvas)
    {
        _healthItem = healthItem;

        CarouselItemDrag drag = GetComponent<CarouselItemDrag>();
        if (drag)
        {
            drag.DragObjectParent = dragCanvas;
        }

        UpdateInfo();
    }

    /// <summary>
    /// Only a carried item works: a revive item on a fallen hero, the others on a living one.
    /// </summary>
    public bool CanApplyEffect(int heroIndex)
    {
        if (_healthItem.CarryAmount <= 0)
        {
            return false;
        }

        Hero hero = Player.Instance.Party.Heroes[heroIndex];
        return _healthItem.HealthType == HealthType.Revive ? !hero.IsAlive : hero.IsAlive;
    }

    /// <summary>
    /// The effect is a share of the hero's maximum: a revive brings the hero back with that share, a
    /// heal adds it, up to the maximum.
    /// </summary>
    public void ApplyEffectOn(int heroIndex)
    {
        Hero hero = Player.Instance.Party.Heroes[heroIndex];
        float effect = _healthItem.Effectiveness * hero.HitPoints.Maximum;

        if (_healthItem.HealthType == HealthType.Revive)
        {
            hero.HitPoints.Current = effect;
        }
        else
        {
            hero.HitPoints.Current = Mathf.Min(hero.HitPoints.Current + effect, hero.HitPoints.Maximum);
        }

        _healthItem.CarryAmount--;
        UpdateInfo();
    }

    private void UpdateInfo()
    {
        if (_graphic)
        {
            _graphic.vectorGraphics = _healthItem.Graphic;
        }

        if (_amount)
        {
            _amount.text = _healthItem.CarryAmount.ToString();
        }
    }

    #endregion
}
