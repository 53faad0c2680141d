/// <summary>
/// What a health item does: heals a living hero, revives a fallen one, or heals on the map.
/// </summary>
public enum HealthType
{
    Health,
    Revive,
    Adventuring
}
