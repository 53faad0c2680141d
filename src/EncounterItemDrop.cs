/*
 * Acts as the drop target for one hero slot in combat. While a selected CarouselHealthItem is
 * dragged over the slot, the matching combat hero shows hover feedback. When the item is dropped,
 * it is applied only if it suits the hero's state. The same index picks both the party hero in
 * Player and the combat hero in CombatManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SyradexSword;
using CalvaVan.UI;

public class EncounterItemDrop : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private CombatManager _combatManager;

    [SerializeField]
    private int _heroIndex;

    public void OnDrop(PointerEventData eventData)
    {
        CarouselHealthItem item = eventData.pointerDrag.GetComponent<CarouselHealthItem>();

        if(item == null || !item.IsSelected) {
            return;
        }

        Hero hero = Player.Instance.Party.Heroes[_heroIndex];

        HealthItem healthItem = item.GetHealthItem();
        // A revive item works only on a dead hero, and a health item only on a living hero below
        // maximum hit points; any other drop leaves the item unapplied.
        if(healthItem.HealthType == HealthType.Revive && !hero.IsAlive)
        {
            _combatManager.Revive(_heroIndex);
            item.ApplyEffectOn(_heroIndex);
        }
        if(healthItem.HealthType == HealthType.Health && hero.IsAlive && hero.HitPoints.Current < hero.HitPoints.Maximum)
        {
            _combatManager.Heal(_heroIndex);
            item.ApplyEffectOn(_heroIndex);
        }

        // Hover feedback is cleared whether or not the item was used.
        _combatManager.Heroes[_heroIndex].OnItemHoverOut();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (eventData == null || eventData.pointerDrag == null)
            return;

        CarouselHealthItem item = eventData.pointerDrag.GetComponent<CarouselHealthItem>();

        if (item == null || !item.IsSelected){
            return;
        }
        
        _combatManager.Heroes[_heroIndex].OnItemHoverIn();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (eventData == null || eventData.pointerDrag == null)
            return;

        CarouselHealthItem item = eventData.pointerDrag.GetComponent<CarouselHealthItem>();

        if (item == null || !item.IsSelected){
            return;
        }

        _combatManager.Heroes[_heroIndex].OnItemHoverOut();
    }
}
