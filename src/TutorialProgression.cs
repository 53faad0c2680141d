/// <summary>
/// Milestones of Player.TutorialIndex: the intro in the tavern ends at 1, and the second, guided
/// fight ends the tutorial at 5.
/// </summary>
public enum TutorialProgression
{
    Tavern1Done = 1,
    Fight2Done = 5
}
