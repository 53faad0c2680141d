using UnityEngine;

/// <summary>
/// The talk before a random quest: a character says one of its lines, picked at random, and the player's
/// answer starts the quest's encounter.
/// </summary>
public class DialogueRandomController : DialogueBaseController
{
    [SerializeField]
    private DialogueCharacter _character;

    [SerializeField]
    private QuestController _questController;

    /// <summary>
    /// The tags of the lines.
    /// </summary>
    [SerializeField]
    private string[] _lines = new string[0];

    public void BeginDialogue()
    {
        gameObject.SetActive(true);
        _character.Show(Localizer.Localize(_lines.PickElement()), true);
    }

    public override void Continue()
    {
        Complete();
    }

    public override void Complete()
    {
        _character.Hide();
        _questController.AcceptQuest();
    }
}
