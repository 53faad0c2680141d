using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a copy of the item's graphic on the drag canvas while the pointer moves. A drop target sees
/// the drag object until the drag ends, since Unity sends the drop before the end of the drag.
/// </summary>
public class CarouselItemDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    #region Fields

    /// <summary>
    /// The graphic the drag carries a copy of.
    /// </summary>
    [SerializeField]
    private GameObject _graphic;

    private CarouselItem _item;
    private Carousel _carousel;
    private GameObject _dragObject;

    #endregion

    #region Properties

    public bool IsDragging
    {
        get; private set;
    }

    /// <summary>
    /// Without one, the item cannot be dragged out.
    /// </summary>
    public Transform DragObjectParent
    {
        get; set;
    }

    #endregion

    #region Functions

    private void Awake()
    {
        _item = GetComponent<CarouselItem>();
    }

    public bool HasDragObject()
    {
        return _dragObject != null;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // A slot that can't be dragged starts no drag: no drop and no end of the drag follow.
        if (!_item.CanDrag)
        {
            eventData.pointerDrag = null;
            return;
        }

        IsDragging = true;

        if (DragObjectParent == null)
        {
            return;
        }

        _dragObject = Instantiate(_graphic, DragObjectParent);
        _dragObject.transform.position = eventData.position;

        _carousel = GetComponentInParent<Carousel>();
        if (_carousel)
        {
            _carousel.OnDragItem(_item);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (_dragObject)
        {
            _dragObject.transform.position = eventData.position;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        IsDragging = false;

        if (_dragObject == null)
        {
            return;
        }

        Destroy(_dragObject);
        _dragObject = null;

        if (_carousel)
        {
            _carousel.ReleaseItem();
        }
    }

    #endregion
}
