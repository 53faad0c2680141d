// Stand-in for SVG Importer's SVGImage (SVGImporter): a UI graphic that shows a vector asset; holds the asset and colour set on it.
using UnityEngine.UI;

namespace SVGImporter
{
    public class SVGImage : MaskableGraphic
    {
        public SVGAsset vectorGraphics { get; set; }
    }
}
