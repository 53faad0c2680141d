/*
 * Asset that bundles clips and plays one per call. Play picks the next clip in order, or a random
 * one, and sends it to the channel set by _audioGroup, with music cross-faded in. PlayVoice
 * instead picks a name from _clipNames and asks LocalizedAudio for the clip, playing it only in a
 * Voice group. In Linear mode both paths advance the same _playIndex.
 */
using UnityEngine;

[CreateAssetMenu]
public class SoundGroup : ScriptableObject
{
    [SerializeField] private AudioClip[] _clips;

    [SerializeField] private string[] _clipNames;
    [SerializeField] private AudioGroup _audioGroup = AudioGroup.Sfx;
    [SerializeField] private PlayStyle _playStyle = PlayStyle.Random;

    /// <summary>
    /// Not serialized and held by the asset instance, so every user of this asset advances the same
    /// position.
    /// </summary>
    private int _playIndex = 0;

    public AudioGroup AudioGroup
    {
        get
        {
            return _audioGroup;
        }
    }

    public void Play()
    {
        // Play returns on an empty clip array; PlayVoice has no such check on _clipNames.
        if (_clips.Length == 0) return;

        switch (_playStyle)
        {
            case PlayStyle.Linear:
                PlayLinear();
                break;
            case PlayStyle.Random:
                PlayRandom();
                break;
        }
    }

    public void PlayVoice(LocalizedAudio localizedAudio)
    {
        switch (_playStyle)
        {
            case PlayStyle.Linear:
                PlayVoice(localizedAudio, _playIndex);

                // Mathf.Repeat wraps the index, e.g. with 3 names index 2 goes to 0.
                _playIndex = (int)Mathf.Repeat(_playIndex + 1, _clipNames.Length);
                break;
            case PlayStyle.Random:
                // Random.Range with ints excludes the upper bound, so the result is an index from
                // 0 to Length-1.
                PlayVoice(localizedAudio, Random.Range(0, _clipNames.Length));
                break;
        }
    }

    /// <summary>
    /// number must be a valid index into _clipNames; outside a Voice group the call does nothing.
    /// </summary>
    public void PlayVoice(LocalizedAudio localizedAudio, int number)
    {
        if (_audioGroup == AudioGroup.Voice)
            SoundManager.PlayVoice(localizedAudio.GetClip(_clipNames[number]));
    }

    private void PlayLinear()
    {
        // A null slot is logged and passed over, so the next call plays the next clip.
        if (_clips[_playIndex] == null)
        {
            Debug.LogErrorFormat("index {0} of the clips in {1} is null and cannot play", _playIndex, name);
            _playIndex = (int)Mathf.Repeat(_playIndex + 1, _clips.Length);
            return;
        }

        PlaySound(_clips[_playIndex]);

        _playIndex = (int)Mathf.Repeat(_playIndex + 1, _clips.Length);
    }

    private void PlayRandom()
    {
        PlaySound(_clips.PickElement());
    }

    private void PlaySound(AudioClip clip)
    {
		switch (_audioGroup)
		{
			case AudioGroup.Music:
				SoundManager.CrossFadeMusic(clip);
				break;
			case AudioGroup.Sfx:
				SoundManager.PlaySfx(clip);
				break;
			case AudioGroup.Voice:
				SoundManager.PlayVoice(clip);
				break;
		}
    }
}
