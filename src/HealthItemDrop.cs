/*
 * Drop target for one hero. When a dragged health item enters or leaves, the character scales up
 * or back as hover feedback. On drop, the item is applied to the hero at _heroIndex, but only if
 * that hero is below full hit points and the item allows it; this plays the eat animation and
 * refreshes the bars.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SyradexSword;

public class HealthItemDrop : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler {
    [SerializeField]
    private int _heroIndex;

    [SerializeField]
    private HealthController _controller;

    [SerializeField]
    private PlayerCharacter _character;

    public void OnDrop(PointerEventData eventData) {
        CarouselHealthItem healthItem = eventData.pointerDrag.GetComponent<CarouselHealthItem>();
        if (healthItem == null) {
            return;
        }

        // Always remove the hover display
        _character.Hover(false);

        Hero hero = Player.Instance.Party.Heroes[_heroIndex];
        // Approximately is used because hit points are floats. For a hero at full health,
        // ApplyEffectOn is never reached.
        if (Mathf.Approximately(hero.HitPoints.Current, hero.HitPoints.Maximum)) {
            return;
        }

        if (healthItem.CanApplyEffect(_heroIndex)) {
            _character.Eat();
            healthItem.ApplyEffectOn(_heroIndex);

            _controller.UpdateBars();
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        if (eventData == null || eventData.pointerDrag == null) {
            return;
        }

        CarouselHealthItem healthItem = eventData.pointerDrag.GetComponent<CarouselHealthItem>();
        if (healthItem == null) {
            return;
        }
        
        _character.Hover(true);
    }

    public void OnPointerExit(PointerEventData eventData) {
        if (eventData == null || eventData.pointerDrag == null) {
            return;
        }

        CarouselHealthItem healthItem = eventData.pointerDrag.GetComponent<CarouselHealthItem>();
        if (healthItem == null) {
            return;
        }

        _character.Hover(false);
    }
}
