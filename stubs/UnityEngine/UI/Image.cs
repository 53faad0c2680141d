// Stand-in for UnityEngine.UI.Image, RawImage and Text: drawn UI elements that hold what the code sets.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }

        public Sprite overrideSprite { get; set; }

        public Type type { get; set; }

        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;

        public bool preserveAspect { get; set; }

        /// <summary>Kept between 0 and 1, as Unity clamps it.</summary>
        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }

        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }

        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = string.Empty;
    }
}
