// Stand-in for SVG Importer's SVGAsset (SVGImporter): a vector graphic asset; here a plain named asset with no drawing.
using UnityEngine;

namespace SVGImporter
{
    public class SVGAsset : ScriptableObject
    {
    }
}
