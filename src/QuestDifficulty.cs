/// <summary>
/// How hard a quest on the kingdom map is; the value indexes the encounter's wave budget and loot
/// multipliers, so it has exactly three entries.
/// </summary>
public enum QuestDifficulty
{
    Easy,
    Medium,
    Hard
}
