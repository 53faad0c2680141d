/// <summary>
/// What a hit did to its target beyond the damage.
/// </summary>
public enum Result
{
    None,
    TargetDied
}
