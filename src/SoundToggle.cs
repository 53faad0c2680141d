using System;
using UnityEngine;

public class SoundToggle : MonoBehaviour {
	[SerializeField] private AudioMixers _audio;
	/// <summary>
	/// A stored 1 means the channel plays and 0 means muted, so the default of 1 leaves it audible.
	/// </summary>
	private int _isMuted = 1;

	private enum AudioMixers {
		Music,
		Sfx,
		Voice
	}


	private void Start() {
		// The key is "Muted" plus the enum name, e.g. "MutedMusic", which is the same key
		// SoundManager reads.
		_isMuted = PlayerPrefs.GetInt(string.Format("Muted{0}", _audio), 1);

		var slideToggle = GetComponent<SlideToggle>();
		slideToggle.Set(_isMuted == 1, false);
		slideToggle.OnValueChanged.AddListener(OnToggle);
	}

	private void OnDisable() {
		PlayerPrefs.SetInt(string.Format("Muted{0}", _audio), _isMuted);
	}

	private void OnToggle(bool value) {
		// Flips 1 to 0 and back, whatever value the toggle reports.
		_isMuted = Mathf.Abs(_isMuted - 1);
		SetMute();
	}

	private void SetMute() {
		switch (_audio) {
			case AudioMixers.Music:
				SoundManager.MuteMusic(_isMuted == 0);
				break;
			case AudioMixers.Sfx:
				SoundManager.MuteSfx(_isMuted == 0);
				break;
			case AudioMixers.Voice:
				SoundManager.MuteVoice(_isMuted == 0);
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
	}
}
