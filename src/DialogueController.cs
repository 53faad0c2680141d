using System;
using UnityEngine;
using SyradexSword;

/// <summary>
/// The dialogue panel: says a dialogue's lines one by one in its balloon, on from one line to the next at
/// each Continue, and calls back when the last one is done.
/// </summary>
public class DialogueController : DialogueBaseController
{
    [SerializeField]
    private GameObject _panel;

    [SerializeField]
    private DialogueBalloon _balloon;

    private Dialogue _dialogue;

    private int _line;

    private Action _onComplete;

    public void Show(Dialogue dialogue, Action onComplete)
    {
        _dialogue = dialogue;
        _onComplete = onComplete;
        _line = 0;
        _panel.SetActive(true);
        ShowLine();
    }

    public override void Continue()
    {
        _line++;
        if (_line < _dialogue.Lines.Count)
        {
            ShowLine();
        }
        else
        {
            Complete();
        }
    }

    public override void Complete()
    {
        _balloon.Hide();
        _panel.SetActive(false);
        if (_onComplete != null)
        {
            _onComplete();
        }
    }

    private void ShowLine()
    {
        _balloon.Show(_dialogue.Lines[_line]);
        // A new speaker only wobbles the balloon; the line is put in as the speaker takes it.
        _balloon.UpdateBalloon();
    }
}
