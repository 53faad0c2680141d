/*
 * Inspector asset holding the music, voice and sfx mixer groups and the sfx clips that
 * SoundManager uses for its sources and for finding sfx clips by name.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundSettings : ScriptableObject {
	[SerializeField] private AudioMixerGroup _musicMixer;
	[SerializeField] private AudioMixerGroup _voiceMixer;
	[SerializeField] private AudioMixerGroup _sfxMixer;

	[SerializeField] private AudioClip[] _sfxClips;

	public AudioMixerGroup MusicAudioMixerGroup {
		get { return _musicMixer; }
	}

	public AudioMixerGroup SfxAudioMixerGroup {
		get { return _sfxMixer; }
	}

	public AudioClip[] SfxClips {
		get { return _sfxClips; }
	}

	public string[] SfxNames {
		get { return GetNames(_sfxClips); }
	}

	public AudioMixerGroup VoiceAudioMixerGroup {
		get { return _voiceMixer; }
	}

	/// <summary>
	/// Returns names in the same order as the clips array, one entry per clip.
	/// </summary>
	private string[] GetNames(AudioClip[] clips) {
		var names = new string[clips.Length];
		for (int i = 0; i < clips.Length; i++) {
			names[i] = clips[i].name;
		}

		return names;
	}
}
