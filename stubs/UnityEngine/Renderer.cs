// Stand-in for UnityEngine.Renderer, SpriteRenderer, MeshRenderer, Collider2D and the UnityEngine.Rendering enums: they hold the values the code sets.
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }

    public enum ReflectionProbeUsage
    {
        Off = 0,
        BlendProbes = 1,
        BlendProbesAndSkybox = 2,
        Simple = 3
    }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        /// <summary>
        /// These properties only store what is set and draw nothing, unlike Unity, where they
        /// change how the renderer draws.
        /// </summary>
        public int sortingOrder { get; set; }

        public int sortingLayerID { get; set; }

        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        public bool receiveShadows { get; set; } = true;

        public bool useLightProbes { get; set; } = true;

        public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider2D : Behaviour
    {
    }
}
