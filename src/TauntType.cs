/// <summary>
/// The kind of line an enemy taunts with: idle growling, scorn for a weak hit, or pain from a strong one.
/// </summary>
public enum TauntType
{
    Growl,
    Ineffective,
    Hurt
}
