// Stand-in for SVG Importer's SVGRenderer (SVGImporter): the component that draws a vector asset in the scene; holds what the code sets.
using UnityEngine;

namespace SVGImporter
{
    public class SVGRenderer : MonoBehaviour
    {
        public SVGAsset vectorGraphics { get; set; }

        public Color color { get; set; } = Color.white;

        public int sortingOrder { get; set; }

        /// <summary>Set on renderers whose sorting is managed by their own sorter, which the game's sorters leave alone.</summary>
        public bool overrideSorter { get; set; }
    }
}
