/*
 * Plays up to three clips at lifecycle points: on Start, on every enable and on every disable.
 * Each clip goes to the effect, voice or music channel picked for that event, and unassigned clips
 * are skipped.
 */
using UnityEngine;

public class SoundAction : MonoBehaviour
{
    private enum SoundType
    {
        Sfx,
        Voice,
        Music,
    }

    [SerializeField] private AudioClip _startClip;
    [SerializeField] private AudioClip _enableClip;
    [SerializeField] private AudioClip _disableClip;

    [Header("Start")]
    [SerializeField] private SoundType _startType = SoundType.Voice;

    [Header("OnEnable")]
    [SerializeField] private SoundType _enableType = SoundType.Voice;

    [Header("OnDisable")]
    [SerializeField] private SoundType _disableType = SoundType.Voice;

    private void Start()
    {
        PlaySound(_startType, _startClip);
    }

    /// <summary>
    /// Unity calls OnEnable before Start, so an object active from the beginning plays its enable
    /// clip before its start clip.
    /// </summary>
    private void OnEnable()
    {
        PlaySound(_enableType, _enableClip);
    }

    private void OnDisable()
    {
        PlaySound(_disableType, _disableClip);
    }

    private void PlaySound(SoundType type, AudioClip clip)
    {
        if (clip != null)
        {
            switch (type)
            {
                case SoundType.Sfx:
                    SoundManager.PlaySfx(clip);
                    break;
                case SoundType.Voice:
                    SoundManager.PlayVoice(clip);
                    break;
                case SoundType.Music:
                    // Music goes through PlayMusic here, not the cross-fade that SoundGroup and
                    // MusicOnStart use.
                    SoundManager.PlayMusic(clip);
                    break;
            }
        }
    }
}
