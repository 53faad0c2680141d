/// <summary>
/// The look a map tile is drawn with; the kingdom's graphics hold the prefabs of each look. The kingdom art
/// names the looks, none of which the code picks by name.
/// </summary>
public enum GraphicState
{
    None
}
