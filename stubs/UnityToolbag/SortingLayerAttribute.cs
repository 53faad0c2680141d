// Stand-in for UnityToolbag's SortingLayerAttribute: marks an int field as a sorting layer for the editor; no effect at run time.
using UnityEngine;

namespace UnityToolbag
{
    public class SortingLayerAttribute : PropertyAttribute
    {
    }
}
