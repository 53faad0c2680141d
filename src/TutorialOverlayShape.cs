/// <summary>
/// The shape of an overlay cut-out; the value is the frame of the mask's vector animation.
/// </summary>
public enum TutorialOverlayShape
{
    CIRCLE
}
