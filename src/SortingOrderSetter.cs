/*
 * When the object starts, copies the serialized sorting layer and order onto its renderer.
 */
using UnityEngine;
using UnityToolbag;

[RequireComponent(typeof(Renderer))]
public class SortingOrderSetter : MonoBehaviour
{
    [SerializeField, SortingLayer]
    int _sortingLayer;
    [SerializeField]
    int _sortingOrder;

    void Start()
    {
        var itemRenderer = GetComponent<Renderer>();
        itemRenderer.sortingLayerID = _sortingLayer;
        itemRenderer.sortingOrder = _sortingOrder;
    }
}
