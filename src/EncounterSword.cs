using SVGImporter;
using SyradexSword;
using UnityEngine;

/// <summary>
/// The sword a hero holds in battle: the hero's primary sword, swapped for the other on demand, and the
/// ability the hero's swords strike with.
/// </summary>
public class EncounterSword : MonoBehaviour
{
    [SerializeField]
    private ActiveAbility _activeAbility;

    [SerializeField]
    private SVGRenderer _graphic;

    private Hero _hero;

    public Sword Sword
    {
        get { return _hero.GetSword(_hero.PrimarySword); }
    }

    public ActiveAbility ActiveAbility
    {
        get { return _activeAbility; }
    }

    public void Set(Hero hero)
    {
        _hero = hero;
        UpdateGraphic();
    }

    public void Swap()
    {
        _hero.SwapSwords();
        UpdateGraphic();
    }

    private void UpdateGraphic()
    {
        if (_graphic != null)
        {
            _graphic.vectorGraphics = Sword.UiGraphic;
        }
    }
}
