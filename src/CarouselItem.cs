using UnityEngine;

/// <summary>
/// An item of a carousel, or a slot that works like one: its carousel marks it selected, and only
/// a selected item with something in it can be dragged.
/// </summary>
public abstract class CarouselItem : MonoBehaviour
{
    public virtual bool IsSelected
    {
        get; set;
    }

    /// <summary>
    /// Whether a drag can take what the item holds.
    /// </summary>
    public abstract bool CanDrag
    {
        get;
    }
}
