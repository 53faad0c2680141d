using UnityEngine;
using UnityEngine.Events;
using SyradexSword;

/// <summary>
/// The talks of the kingdom tutorial: the one before the tutorial quest and, once the player menu has been
/// seen, the one that sends the party to town. The panel says the lines; each line shown is reported by its
/// index, and the end of the talk by OnComplete.
/// </summary>
public class DialogueTutorialController : DialogueBaseController
{
    #region Fields

    [SerializeField]
    private DialogueController _dialoguePanel;

    /// <summary>
    /// The talk before the tutorial quest.
    /// </summary>
    [SerializeField]
    private Dialogue _dialogue;

    /// <summary>
    /// The talk after the player menu, back on the map.
    /// </summary>
    [SerializeField]
    private Dialogue _resolutionDialogue;

    [SerializeField]
    private UnityEvent _onComplete = new UnityEvent();

    [SerializeField]
    private UnityEventExt.IntEvent _onDialogueUpdate = new UnityEventExt.IntEvent();

    private Dialogue _current;

    private int _line;

    #endregion

    #region Properties

    public UnityEvent OnComplete
    {
        get { return _onComplete; }
    }

    /// <summary>
    /// The index of each line as it is shown, 0 for the first.
    /// </summary>
    public UnityEventExt.IntEvent OnDialogueUpdate
    {
        get { return _onDialogueUpdate; }
    }

    #endregion

    #region Functions

    public void BeginDialogue()
    {
        Begin(_dialogue);
    }

    public void BeginResolutionDialogue()
    {
        Begin(_resolutionDialogue);
    }

    public override void Continue()
    {
        _line++;
        _dialoguePanel.Continue();
        if (_line < _current.Lines.Count)
        {
            _onDialogueUpdate.Invoke(_line);
        }
    }

    public override void Complete()
    {
        _onComplete.Invoke();
    }

    private void Begin(Dialogue dialogue)
    {
        _current = dialogue;
        _line = 0;
        _dialoguePanel.Show(dialogue, Complete);
        _onDialogueUpdate.Invoke(_line);
    }

    #endregion
}
