// Stand-in for SVG Importer's SVGAnimator (SVGImporter): the component that picks a frame of a vector animation; holds the frame index.
using UnityEngine;

namespace SVGImporter
{
    public class SVGAnimator : MonoBehaviour
    {
        /// <summary>The frame shown; public as in the library, which the game writes directly.</summary>
        public int _frameIndex;
    }
}
