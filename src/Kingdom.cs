/// <summary>
/// The kingdoms of the world map; the values are saved and used as indices.
/// </summary>
public enum Kingdom
{
    Rhyboflaven,
    DinosaurKingdom,
    Transylbria,
    BarrenFaceland,
    KeelhaulCove
}
