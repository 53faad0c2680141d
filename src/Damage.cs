/// <summary>
/// The outcome of one hit, filled in by the pawn that takes it: the damage dealt, whether the element made
/// it a critical hit, and whether the target died.
/// </summary>
public class Damage
{
    public float Value { get; set; }

    public bool IsCrit { get; set; }

    public Result Result { get; set; }
}
