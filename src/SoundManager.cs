using System.Collections;
using System.Collections.Generic;
using Temple;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour {
	[SerializeField] private SoundSettings _soundSettings;
	private static SoundManager _instance;
	private int _activeMusicIndex;
	private AudioSource[] _musicSources;
	private AudioSource _sfxSource;
	private AudioSource _voiceSource;
	private AudioClip _oldClip;

	private void Awake() {
		if (_instance != null)
			throw new System.Exception("Multiple instances of singleton SoundManager.");
		_instance = this;
		GenerateSources();

		ApplySavedChanges();
	}

	public static void PlayMusic(AudioClip musicClip, bool isPlayingOldClipAfter = false) {
		if (musicClip == null) {
			Debug.LogWarning("PlayMusic()::MusicClip is null");
			return;
		}

		_instance.PlayMusicInternal(musicClip,isPlayingOldClipAfter);
	}

	public static void PlaySfx(string audioName, float volumeScale = 1f) {
		if (string.IsNullOrEmpty(audioName)) {
			Debug.LogWarning("PlaySfx()::Given string is null or empty");
			return;
		}

		_instance.PlaySfxInternal(audioName, volumeScale);
	}

	public static void PlaySfx(AudioClip audioClip, float volumeScale = 1f) {
		if (audioClip == null) {
			Debug.LogWarning("PlaySfx():: audioclip is null");
			return;
		}

		_instance.PlaySfxInternal(audioClip, volumeScale);
	}

	public static void PlayVoice(AudioClip clip) {
		if (clip == null) {
			Debug.LogWarning("clip is null");
			return;
		}

		_instance.PlayVoiceInternal(clip);
	}

	public static void SetVolume(AudioMixerGroup mixerGroup, float decibel) {
		_instance.SetVolumeInternal(mixerGroup, decibel);
	}


	public static void CrossFadeMusic(AudioClip audioClip) {
		CrossFadeMusic(audioClip, 1f, true);
	}

	public static void CrossFadeMusic(AudioClip audioClip, float duration, bool keepPlaying = false) {
		if (audioClip == null) {
			Debug.LogWarning("CrossFadeMusic():: audioClip is null");
			return;
		}

		_instance.CrossFadeMusicInternal(audioClip, duration, keepPlaying);
	}

	public static void Mute(bool value) {
		_instance.MuteInternal(value);
	}

	public static void MuteMusic(bool value) {
		_instance.MuteMusicInternal(value);
	}

	public static void MuteSfx(bool value) {
		_instance.MuteSfxInternal(value);
	}

	public static void MuteVoice(bool value) {
		_instance.MuteVoiceInternal(value);
	}


	public void MuteInternal(bool value) {
		MuteMusicInternal(value);
		MuteSfxInternal(value);
		MuteVoiceInternal(value);
	}

	public void MuteMusicInternal(bool value) {
		for (int i = 0; i < _musicSources.Length; i++) {
			if (_musicSources[i] != null)
				_musicSources[i].mute = value;
		}
	}

	public static bool IsMusicMuted() {
		return PlayerPrefs.GetInt("MutedMusic", 1) == 0;
	}

	public static bool IsSfxMuted() {
		return PlayerPrefs.GetInt("MutedSfx", 1) == 0;
	}

	public static bool IsVoiceMuted() {
		return PlayerPrefs.GetInt("MutedVoice", 1) == 0;
	}

	public void MuteSfxInternal(bool value) {
		if (_sfxSource != null)
			_sfxSource.mute = value;
	}

	public void MuteVoiceInternal(bool value) {
		if (_voiceSource != null)
			_voiceSource.mute = value;
	}

	public static void PauseVoice(bool value) {
		_instance.PauseVoiceInternal(value);
	}

	public void PauseVoiceInternal(bool value) {
		if (value)
			_voiceSource.Pause();
		else
			_voiceSource.UnPause();
	}


	public void CrossFadeMusicInternal(AudioClip clip, float duration, bool isReturningToPreviousAudioAfter) {
		if (_musicSources[_activeMusicIndex].clip == clip)
			return;

		if (isReturningToPreviousAudioAfter)
			_oldClip = _musicSources[_activeMusicIndex].clip;


		StartCoroutine(AudioExt.FadeVolume(0f, duration, _musicSources[_activeMusicIndex]));
		_activeMusicIndex = (_activeMusicIndex + 1) % _musicSources.Length;

		DoPlayClip(_musicSources[_activeMusicIndex], clip);

		_musicSources[_activeMusicIndex].volume = 0f;
		StartCoroutine(AudioExt.FadeVolume(1f, duration, _musicSources[_activeMusicIndex]));

		if (isReturningToPreviousAudioAfter)
			StartCoroutine(WaitTillAudioCompleted(_oldClip, clip.length));
	}


	private IEnumerator WaitTillAudioCompleted(AudioClip previousClip, float duration) {
		yield return new WaitForSeconds(duration - 1f);
		CrossFadeMusic(previousClip, 1f, false);
		_oldClip = null;
	}

	public void PlayMusicInternal(AudioClip clip, bool isPlayingOldClipAfter) {
		if (isPlayingOldClipAfter)
			_oldClip = _musicSources[_activeMusicIndex].clip;

		DoPlayClip(_musicSources[_activeMusicIndex], clip);
		if (isPlayingOldClipAfter)
			StartCoroutine(WaitTillAudioCompleted(_oldClip, clip.length));

	}

	public void SetVolumeInternal(AudioMixerGroup mixerGroup, float decibel) {
		if (decibel > 20f || decibel < -80f) {
			Debug.LogFormat("Setting music volume of {0} decibel cannot be done", decibel);
			decibel = Mathf.Clamp(decibel, -80f, 20f);
		}

		mixerGroup.audioMixer.SetFloat(string.Format("{0}Volume", mixerGroup.name), decibel);
	}

	public void PlaySfxInternal(AudioClip clip, float volumeScale = 1f) {
		DoPlaySfx(clip, volumeScale);
	}

	public void PlaySfxInternal(string audioName, float volumeScale = 1f) {
		PlaySfx(GetClip(audioName, _soundSettings.SfxClips), volumeScale);
	}

	public void PlayVoiceInternal(AudioClip clip) {
		CheckSettings();

		if (_voiceSource.clip && !_voiceSource.clip.preloadAudioData) {
			_voiceSource.clip.UnloadAudioData();
		}

		if (!clip.preloadAudioData) {
			if (clip.LoadAudioData()) {
				DoPlayClip(_voiceSource, clip, true);
			}
		} else {
			DoPlayClip(_voiceSource, clip, true);
		}
	}


	public static void PlayVoiceFromAssetBundle(string bundle, string clipName) {
		_instance.PlayVoiceFromAssetBundleInternal(bundle, clipName);
	}

	public void PlayVoiceFromAssetBundleInternal(string bundle, string clipName) {
		if (string.IsNullOrEmpty(bundle) || string.IsNullOrEmpty(clipName))
			return;

		StartCoroutine(PlayClipFromAssetBundleRoutine(bundle, clipName));
	}

	private IEnumerator PlayClipFromAssetBundleRoutine(string bundle, string clipName) {
		var asset = AssetBundles.AssetBundleManager.LoadAssetAsync(bundle, clipName, typeof(AudioClip));

		if (asset == null) {
			Debug.LogError("[Soundmanager] The AssetBundleManager failed to load the assetbundleManager");
			PlayVoiceFromResources(bundle, clipName);
			yield break;
		}

		yield return StartCoroutine(asset);

		var clip = asset.GetAsset<AudioClip>();
		if (clip == null) {
			Debug.LogErrorFormat("[AppController] Could not find the asset {0} in bundle {1}", clipName, bundle);
			PlayVoiceFromResources(bundle, clipName);
			yield break;
		}

		PlayVoice(clip);
	}

	private static void PlayVoiceFromResources(string bundle, string clipName) {
		var clip = LocalizedAudio.GetFromResources(bundle, clipName);
		if (clip != null)
			PlayVoice(clip);
	}


	public static float GetVoiceLenght(AudioClip audioClip) {
		if (audioClip == null)
			return 0f;

		return audioClip.length;
	}

	private AudioClip GetClip(string audioName, IList<AudioClip> clipList) {
		for (int i = 0; i < clipList.Count; i++) {
			if (clipList[i] == null)
				continue;

			if (clipList[i].name.Equals(audioName))
				return clipList[i];
		}

		return null;
	}

	private void DoPlaySfx(AudioClip sfxClip, float volumeScale = 1f) {
		if (_sfxSource == null) {
			Debug.LogWarning("Nou AudioSource found for the sfx");
			return;
		}

		// The load audio data is not preloaded
		if (!sfxClip.preloadAudioData) {
			if (_sfxSource.clip) {
				if (sfxClip == _sfxSource.clip && !_sfxSource.isPlaying) {
					_sfxSource.Play();
					return;
				}

				if (!_sfxSource.clip.preloadAudioData)
					_sfxSource.clip.UnloadAudioData();
			}

			if (sfxClip.LoadAudioData()) {
				DoPlayClip(_sfxSource, sfxClip, true);
			}
		} else {
			_sfxSource.PlayOneShot(sfxClip, volumeScale);
		}
	}

	private void DoPlayClip(AudioSource audioSource, AudioClip audioClip, bool allowSameClip = false) {
		if (!allowSameClip && audioClip == audioSource.clip)
			return;

		if (audioClip == null) {
			return;
		}

		CheckSettings();

		audioSource.Stop();
		audioSource.clip = audioClip;
		audioSource.Play();
	}

	private void CheckSettings() {
#if UNITY_EDITOR
		// With no source there can not be any settings changes without restarting
		if (_musicSources == null || _musicSources.Length == 0)
			return;

		// Update the settings in the source
		for (int i = 0; i < _musicSources.Length; i++) {
			_musicSources[i].SetSoundSettings(_soundSettings);
		}

#endif
	}


	private void GenerateSources() {
		_musicSources = new AudioSource[2];

		for (int i = 0; i < _musicSources.Length; i++) {
			_musicSources[i] = CreateAudioSource(_soundSettings.MusicAudioMixerGroup);
			_musicSources[i].loop = true;
		}


		_sfxSource = CreateAudioSource(_soundSettings.SfxAudioMixerGroup);
		_voiceSource = CreateAudioSource(_soundSettings.VoiceAudioMixerGroup);
	}

	private void ApplySavedChanges() {
		MuteMusicInternal(PlayerPrefs.GetInt("MutedMusic", 1) == 0);
		MuteSfxInternal(PlayerPrefs.GetInt("MutedSfx", 1) == 0);
		MuteVoiceInternal(PlayerPrefs.GetInt("MutedVoice", 1) == 0);
	}


	private AudioSource CreateAudioSource(AudioMixerGroup audioMixerGroup) {
		var go = new GameObject(audioMixerGroup.name);
		go.transform.SetParent(transform);

		var audioSource = go.AddComponent<AudioSource>();
		audioSource.outputAudioMixerGroup = audioMixerGroup;
		audioSource.playOnAwake = false;
		return audioSource;
	}
}
