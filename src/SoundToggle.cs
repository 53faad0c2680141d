/*
 * Connects a SlideToggle to one channel's saved setting, stored under "MutedMusic", "MutedSfx" or
 * "MutedVoice", where 1 means sound on and 0 means muted. The setting is applied to SoundManager
 * on each toggle and written back to the prefs on disable.
 */
using System;
using UnityEngine;

public class SoundToggle : MonoBehaviour {
	[SerializeField] private AudioMixers _audio;
	private int _isOn = 1;

	private enum AudioMixers {
		Music,
		Sfx,
		Voice
	}


	private void Start() {
		_isOn = PlayerPrefs.GetInt(string.Format("Muted{0}", _audio), 1);

		var slideToggle = GetComponent<SlideToggle>();
		slideToggle.Set(_isOn == 1, false);
		slideToggle.OnValueChanged.AddListener(OnToggle);
	}

	private void OnDisable() {
		PlayerPrefs.SetInt(string.Format("Muted{0}", _audio), _isOn);
	}

	private void OnToggle(bool value) {
		// Ignores the toggle's value and flips the stored state, 1 to 0 or 0 to 1, so it relies on
		// the two staying in step.
		_isOn = Mathf.Abs(_isOn - 1);
		SetMute();
	}

	private void SetMute() {
		switch (_audio) {
			case AudioMixers.Music:
				SoundManager.MuteMusic(_isOn == 0);
				break;
			case AudioMixers.Sfx:
				SoundManager.MuteSfx(_isOn == 0);
				break;
			case AudioMixers.Voice:
				SoundManager.MuteVoice(_isOn == 0);
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
	}
}
