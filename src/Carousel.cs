using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A row of items under the content with one selected at a time: a swipe over half an item moves the
/// selection by one, and only the selected item can be dragged out of the row. While an item is
/// dragged out, the row does not swipe.
/// </summary>
public abstract class Carousel : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    #region Fields

    [SerializeField]
    protected Transform _content;

    /// <summary>
    /// The distance between two items, in the content's units, which are the swipe's too.
    /// </summary>
    [SerializeField]
    private float _itemSpacing = 300f;

    /// <summary>
    /// Invoked when another item becomes the selected one, the first item shown included.
    /// </summary>
    [SerializeField]
    private UnityEvent _onSelectionChanged = new UnityEvent();

    protected List<CarouselItem> _carouselItems;
    protected bool _isDraggingItem;

    private int _selectedIndex;
    private CarouselItem _selectedItem;
    private float _swipeOffset;

    #endregion

    #region MonoBehaviour

    /// <summary>
    /// Lays the row out around the selected item after the frame's changes; destroyed items leave
    /// the row.
    /// </summary>
    private void LateUpdate()
    {
        if (_carouselItems == null)
        {
            return;
        }

        _carouselItems.RemoveAll(item => item == null);
        _selectedIndex = Mathf.Clamp(_selectedIndex, 0, Mathf.Max(0, _carouselItems.Count - 1));

        for (int i = 0; i < _carouselItems.Count; i++)
        {
            _carouselItems[i].transform.localPosition = new Vector3(i * _itemSpacing, 0f, 0f);
            _carouselItems[i].IsSelected = i == _selectedIndex;
        }

        Vector3 position = _content.localPosition;
        position.x = -_selectedIndex * _itemSpacing + _swipeOffset;
        _content.localPosition = position;

        CarouselItem selectedItem = GetSelectedItem();
        if (selectedItem != _selectedItem)
        {
            _selectedItem = selectedItem;
            _onSelectionChanged.Invoke();
        }
    }

    #endregion

    #region Functions

    /// <summary>
    /// Forgets the items and goes back to the first place; the subclass makes the new items.
    /// </summary>
    public virtual void Reload()
    {
        _carouselItems = null;
        _selectedIndex = 0;
        _selectedItem = null;
        _swipeOffset = 0f;
        _isDraggingItem = false;
    }

    /// <summary>
    /// An item is being dragged out of the row.
    /// </summary>
    public virtual void OnDragItem(CarouselItem item)
    {
        _isDraggingItem = true;
    }

    /// <summary>
    /// The item dragged out of the row has been let go.
    /// </summary>
    public void ReleaseItem()
    {
        OnEndDragItem();
    }

    protected virtual void OnEndDragItem()
    {
        _isDraggingItem = false;
    }

    protected CarouselItem GetSelectedItem()
    {
        if (_carouselItems == null || _selectedIndex >= _carouselItems.Count)
        {
            return null;
        }

        return _carouselItems[_selectedIndex];
    }

    #endregion

    #region Swipe

    public void OnBeginDrag(PointerEventData eventData)
    {
        _swipeOffset = 0f;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!_isDraggingItem)
        {
            _swipeOffset = eventData.position.x - eventData.pressPosition.x;
        }
    }

    /// <summary>
    /// A swipe to the left shows the next item, to the right the one before; the ends stay put.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        float swipe = eventData.position.x - eventData.pressPosition.x;
        if (!_isDraggingItem && _carouselItems != null && Mathf.Abs(swipe) > _itemSpacing * 0.5f)
        {
            _selectedIndex = Mathf.Clamp(_selectedIndex - (int)Mathf.Sign(swipe), 0, Mathf.Max(0, _carouselItems.Count - 1));
        }

        _swipeOffset = 0f;
    }

    #endregion
}
