// Stand-in for UnityEngine.UI.Image, RawImage and Text: drawn UI elements that hold what the code sets.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }

        /// <summary>Kept between 0 and 1, as Unity clamps it.</summary>
        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = string.Empty;
    }
}
