using SyradexSword;

/// <summary>
/// What the loot screen shows: the sword that was won or upgraded, and whether the player came from
/// the HQ.
/// </summary>
public static class SwordLootScreen
{
    public static Sword NewSword { get; set; }

    public static bool IsFromHQ { get; set; }
}
