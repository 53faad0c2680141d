using System;
using UnityEngine;

/// <summary>
/// One line of a dialogue: who says it, from which side the balloon points, and the text's tag.
/// </summary>
[Serializable]
public class DialogueInfo
{
    [SerializeField]
    private string _text;

    [SerializeField]
    private string _character;

    [SerializeField]
    private bool _isLeft = true;

    /// <summary>
    /// The line in the player's language.
    /// </summary>
    public string Text
    {
        get { return Localizer.Localize(_text); }
    }

    /// <summary>
    /// The speaker's name tag, without brackets.
    /// </summary>
    public string Character
    {
        get { return _character; }
    }

    public bool IsLeft
    {
        get { return _isLeft; }
    }
}
