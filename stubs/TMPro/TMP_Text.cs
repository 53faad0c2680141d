// Stand-in for TextMesh Pro's TMP_Text and TextMeshProUGUI (TMPro): UI text that holds the text and alignment the code sets.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public string text { get; set; }

        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
