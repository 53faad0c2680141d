using UnityEngine;
using SyradexSword;

/// <summary>
/// The talk before a story quest: the quest's dialogue, after which the quest's encounter starts.
/// </summary>
public class DialogueStoryController : DialogueBaseController
{
    [SerializeField]
    private DialogueController _dialoguePanel;

    [SerializeField]
    private QuestController _questController;

    public void BeginDialogue(StoryQuest storyQuest)
    {
        _dialoguePanel.Show(storyQuest.Dialogue, Complete);
    }

    public override void Continue()
    {
        _dialoguePanel.Continue();
    }

    public override void Complete()
    {
        _questController.AcceptStoryQuest();
    }
}
