/*
 * Shows a speech balloon with a localized taunt and a matching voice line over an enemy's world
 * position. Each call picks one of four variants at random, and the same index selects both the
 * localization key suffix and the voice clip in that taunt type's sound group. The Animator's Show
 * bool acts as the busy flag: while it is set, new taunts are ignored, and HideTaunt clears it.
 * The world position is projected to the screen and then onto the canvas plane.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class EnemyTaunt : MonoBehaviour
{
	[SerializeField]
	private Camera _camera;

	[SerializeField]
	private RectTransform _canvas;

	[SerializeField]
	private RectTransform _balloon;

	[SerializeField]
	private TMP_Text _textfield;

	[SerializeField]
	private SoundGroup _idleGroup;

	[SerializeField]
	private SoundGroup _ineffectiveGroup;

	[SerializeField]
	private SoundGroup _effectiveGroup;

	[SerializeField]
	private LocalizedAudio _localizedAudio;

    private Animator _animator;

    private int showBoolHash = Animator.StringToHash("Show");

    private Dictionary<TauntType,string> tags;

    private void Awake()
    {
        _animator = _balloon.GetComponent<Animator>();
        _balloon.gameObject.SetActive(false);

        // Each value is a key prefix; ShowTaunt appends a digit and wraps the result in brackets,
        // so Growl with 2 looks up "[tutorial_encounter_trollblin_idle_2]".
        tags = new Dictionary<TauntType,string>();
        tags.Add(TauntType.Growl, "tutorial_encounter_trollblin_idle_");
        tags.Add(TauntType.Ineffective, "tutorial_encounter_trollblin_ineffective_");
        tags.Add(TauntType.Hurt, "tutorial_encounter_trollblin_effective_");
    }

    public void ShowTaunt(Vector3 position, TauntType taunt)
    {
    	// The balloon is activated even when a taunt is already showing; in that case the existing
    	// text and position are kept.
    	_balloon.gameObject.SetActive(true);

        if(_animator.GetBool(showBoolHash))
            return;

        // The int overload excludes the maximum, so this gives 0 to 3.
        int random = UnityEngine.Random.Range(0,4);
        string text = Localizer.Localize("[" + tags[taunt] + random + "]");
        TmpTextHelper.SetLocalizedText(_textfield, text);
        

        // A null sound group skips the voice, while the text still shows.
        switch (taunt)
        {
            case TauntType.Growl :
                if(_idleGroup != null)
                    _idleGroup.PlayVoice(_localizedAudio, random);
                break;
            case TauntType.Ineffective :
                if(_ineffectiveGroup != null)
                    _ineffectiveGroup.PlayVoice(_localizedAudio, random);
                break;
            case TauntType.Hurt :
                if(_effectiveGroup != null)
                    _effectiveGroup.PlayVoice(_localizedAudio, random);
                break;
        }

    	Vector3 uiPosition;
    
		// Convert to WorldSpace to CanvasSpace to spawn UI element in correct place
        Vector2 onScreenPoint = RectTransformUtility.WorldToScreenPoint( _camera, position );
        // If the screen point does not hit the canvas plane, the balloon keeps its previous
        // position.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle( _canvas, onScreenPoint, _camera, out uiPosition ))
        {
            _balloon.position = uiPosition;
        }
        
        _animator.SetBool(showBoolHash, true);
    }

    public void HideTaunt()
    {
    	_animator.SetBool(showBoolHash, false);
    }
}
