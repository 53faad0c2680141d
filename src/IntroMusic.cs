using UnityEngine;

/// <summary>
/// Silences background music while this object is active and restores the earlier mute state
/// afterwards.
/// </summary>
public class IntroMusic : MonoBehaviour
{
	private bool _isMuted;

	private void OnEnable()
	{
		_isMuted = SoundManager.IsMusicMuted();

		if (_isMuted)
		{
			// Already muted: the intro's own AudioSource is disabled too.
			GetComponent<AudioSource>().enabled = false;
			return;
		}

		// Switched back on in case an earlier enable found the music muted.
		GetComponent<AudioSource>().enabled = true;
		SoundManager.MuteMusic(true);
	}

	private void OnDisable()
	{
		// Restores the state read at enable time, undoing any change made while active.
		SoundManager.MuteMusic(_isMuted);
	}
}
