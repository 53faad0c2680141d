// Stand-in for TextMesh Pro's TextAlignmentOptions (TMPro): the alignments the code sets, with the library's values.
namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Top = 258
    }
}
