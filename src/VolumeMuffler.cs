/*
 * While enabled, sets each channel to muted or audible according to the inspector flags. On
 * disable, it restores the mute states from the saved preferences, not the live state that was in
 * effect before it was enabled.
 */
using UnityEngine;

public class VolumeMuffler : MonoBehaviour {
	/// <summary>
	/// Music is muted by default while voice and sfx stay audible.
	/// </summary>
	[SerializeField] private bool _enableMusic;
	[SerializeField] private bool _enableVoice = true;
	[SerializeField] private bool _enableSfx = true;

	private bool _defaultMusicMute;
	private bool _defaultVoiceMute;
	private bool _defaultSfxMute;


	private void OnEnable() {
		_defaultMusicMute = SoundManager.IsMusicMuted();
		_defaultVoiceMute = SoundManager.IsVoiceMuted();
		_defaultSfxMute = SoundManager.IsSfxMuted();

		SoundManager.MuteMusic(!_enableMusic);
		SoundManager.MuteSfx(!_enableSfx);
		SoundManager.MuteVoice(!_enableVoice);
	}

	private void OnDisable() {
		SoundManager.MuteMusic(_defaultMusicMute);
		SoundManager.MuteSfx(_defaultSfxMute);
		SoundManager.MuteVoice(_defaultVoiceMute);
	}
}
