/// <summary>
/// How a quest marker appears when the quests are placed: kept as it was, shown anew, or shown and hidden
/// because the player moved away from it.
/// </summary>
public enum QuestState
{
    Stay,
    Hide,
    Show
}
