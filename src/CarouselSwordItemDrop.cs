/*
 * Handles a sword dropped onto this sword slot. When another sword slot is dragged here and its
 * drag helper reports a drag object, the two slots exchange swords through UpdateItem and the
 * serialized drop event fires. Drops are ignored while this slot's own drag helper is mid-drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

[RequireComponent(typeof(CarouselSword))]
public class CarouselSwordItemDrop : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler {
    [SerializeField]
    private UnityEvent _onDrop;

    private CarouselSword _carouselSword;

    public UnityEvent OnSwordDrop {
        get { return _onDrop; }
    }

    private void Awake() {
        _carouselSword = GetComponent<CarouselSword>();
    }

    public void OnDrop(PointerEventData data) {
        CarouselItemDrag dragItem = GetComponent<CarouselItemDrag>();
        if (dragItem && dragItem.IsDragging) {
            return;
        }

        CarouselSword dragSword = data.pointerDrag.GetComponent<CarouselSword>();
        if (dragSword) {
            if (dragSword.GetComponent<CarouselItemDrag>().HasDragObject()) {
                // Both swords are read before either UpdateItem call, so each slot receives the
                // other slot's original sword.
                SyradexSword.Sword temp = _carouselSword.GetSword();
                SyradexSword.Sword tempDrag = dragSword.GetSword();

                dragSword.UpdateItem(temp);
                _carouselSword.UpdateItem(tempDrag);

                _onDrop.Invoke();
            }
        } else {
            Debug.LogError("No sword found to drop", dragSword);
        }
    }

    public void OnPointerEnter(PointerEventData data) {
    }

    public void OnPointerExit(PointerEventData data) {
    }
}
