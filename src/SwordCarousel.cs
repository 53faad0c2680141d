using System.Collections.Generic;
using SyradexSword;
using UnityEngine;

/// <summary>
/// A carousel of swords: the collected swords no hero carries, to equip them, or every sword of the
/// game, owned or not, to browse the collection.
/// </summary>
public class SwordCarousel : Carousel
{
    #region Fields

    [SerializeField]
    private CarouselSword _itemPrefab;

    [SerializeField]
    private Transform _dragCanvas;

    /// <summary>
    /// On, only the collected swords that no hero carries; off, every sword.
    /// </summary>
    [SerializeField]
    private bool _unequippedOnly = true;

    protected List<Sword> _swords;

    #endregion

    #region Properties

    public Transform Container
    {
        get { return _content; }
    }

    #endregion

    #region Functions

    private void Start()
    {
        _swords = GetSwords();
        CreateItems();
    }

    protected virtual void CreateItems()
    {
        _carouselItems = new List<CarouselItem>(_swords.Count);
        for (int i = 0; i < _swords.Count; i++)
        {
            CarouselSword item = Instantiate(_itemPrefab, _content, false);
            item.UpdateItem(_swords[i]);

            CarouselItemDrag drag = item.GetComponent<CarouselItemDrag>();
            if (drag)
            {
                drag.DragObjectParent = _dragCanvas;
            }

            _carouselItems.Add(item);
        }
    }

    public Sword GetSelectedSword()
    {
        CarouselSword item = GetSelectedItem() as CarouselSword;
        return item ? item.GetSword() : null;
    }

    /// <summary>
    /// A drop has put the current sword from the row into a slot and the slot's previous sword into
    /// its place in the row; the list follows. An empty slot leaves nothing in the row, so that
    /// place goes. A current sword that is not in the row, from one slot to another, changes
    /// nothing.
    /// </summary>
    public void SwapSwords(Sword previous, Sword current)
    {
        int index = _swords.IndexOf(current);
        if (index < 0)
        {
            return;
        }

        if (previous)
        {
            _swords[index] = previous;
        }
        else
        {
            _swords.RemoveAt(index);
            Destroy(_carouselItems[index].gameObject);
            _carouselItems.RemoveAt(index);
        }
    }

    private List<Sword> GetSwords()
    {
        if (!_unequippedOnly)
        {
            return SwordCollection.Instance.GetAllSwordsList(false);
        }

        List<Sword> swords = SwordCollection.Instance.GetAllSwordsList(true);
        foreach (Hero hero in Player.Instance.Party.Heroes)
        {
            foreach (int index in hero.SwordIndices)
            {
                swords.Remove(SwordCollection.Instance.GetSword(index));
            }
        }

        return swords;
    }

    #endregion
}
