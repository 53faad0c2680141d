/*
 * Sets each SVG item's sorting order from its height on screen, so that lower items draw over
 * higher ones, and turns off shadows and light and reflection probes on its mesh renderer.
 */
using UnityEngine;

using SVGImporter;
using UnityEngine.Rendering;

[ExecuteInEditMode]
public class GraphicItem : MonoBehaviour
{
    const float _sortingMultiplier = -100;

    void Awake()
    {
        SVGRenderer itemRender = GetComponent<SVGRenderer>();
        if (!itemRender)
        {
            return;
        }

        if (itemRender.overrideSorter)
        {
            return;
        }

        // Height times -100, rounded: at y = 1.234 this gives -123. An item at y = 0.5 gets -50
        // and draws on top of it, because higher sorting orders draw later.
        itemRender.sortingOrder = Mathf.RoundToInt(transform.position.y*_sortingMultiplier);

        var renderer = GetComponent<MeshRenderer>();
        renderer.shadowCastingMode = ShadowCastingMode.Off;
        renderer.useLightProbes = false;
        renderer.reflectionProbeUsage = ReflectionProbeUsage.Off;
        renderer.receiveShadows = false;
    }
}
