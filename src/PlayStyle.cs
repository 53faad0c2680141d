/// <summary>
/// The order in which a sound group plays its clips: one after another, or any at random.
/// </summary>
public enum PlayStyle
{
    Linear,
    Random
}
