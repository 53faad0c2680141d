/*
 * Fills a carousel with one instantiated item per health item from the shared collection, and
 * shows drop targets while an item is dragged. Starting a drag sets the dragging flag, asks the
 * combat manager to highlight living heroes for plain health items or fallen heroes for any other
 * type, and reveals the drop indicator. Ending the drag hides both again. Reload destroys the
 * current item objects before rebuilding the list.
 */
using System.Collections.Generic;
using SyradexSword;
using UnityEngine;

public class HealthCarousel : Carousel {
    [SerializeField]
    [Tooltip("The item that will be used in the carousel")]
    private GameObject _carouselItemPrefab;
    [SerializeField]
    [Tooltip("Canvas to put the draggable objects on")]
    private Transform _dragCanvas;
    [SerializeField]
    private CanvasGroup _dropIndicator;
    [SerializeField]
    private CombatManager _combatManager;

    private List<HealthItem> _healthItems;

    private void Start() {
        CreateItems();
    }

    public override void Reload() {
         // On the first load no items exist yet, so destruction and the base reload are skipped
         // and only CreateItems runs.
         if (_carouselItems != null) {
            for (int i = 0; i < _carouselItems.Count; i++) {
                Destroy(_carouselItems[i].gameObject);
            }

            base.Reload();
        }

        CreateItems();
    }

    private void CreateItems() {
        _healthItems = HealthCollection.Instance.GetAllItems();
        // A null result from the collection returns here without touching _carouselItems, and an
        // empty one only logs.
        if (_healthItems == null) {
            return;
        }

        if (_healthItems.Count == 0) {
            Debug.Log("There are no items to show");
        } else {
            _carouselItems = new List<CarouselItem>(_healthItems.Count);

            for (int i = 0; i < _healthItems.Count; i++) {
                GameObject go = Instantiate(_carouselItemPrefab);
                // Passing false keeps the prefab's local layout instead of preserving its world
                // position under the new parent.
                go.transform.SetParent(_content, false);

                CarouselHealthItem carouselItem = go.GetComponent<CarouselHealthItem>();
                _carouselItems.Add(carouselItem);
                carouselItem.LinkCarousel(_healthItems[i], _dragCanvas);
            }
        }
    }

    public override void OnDragItem(CarouselItem item) {
        _isDraggingItem = true;

        HealthType healthType = (item as CarouselHealthItem).GetHealthItem().HealthType;
        DisplayIndicators(healthType);
    if (_dropIndicator) {
            _dropIndicator.alpha = 1f;
        }
    }

    private void DisplayIndicators(HealthType healthType) {
        if (_combatManager == null) {
            return;
        }

        if (healthType == HealthType.Health) {
            _combatManager.ShowAliveHeroIndicators();
        } else {
            _combatManager.ShowDeadHeroIndicators();
        }
    }

    private void RemoveIndicators() {
        if (_combatManager == null) {
            return;
        }

        _combatManager.RemoveHeroIndicators();
    }

    protected override void OnEndDragItem() {
        base.OnEndDragItem();

        if (_dropIndicator) {
            _dropIndicator.alpha = 0f;
        }

        RemoveIndicators();
    }
}
