/*
 * Cross-fades the music to the assigned clip over two seconds on Start, and does nothing when no
 * clip is set.
 */
using UnityEngine;

public class MusicOnStart : MonoBehaviour
{
    [SerializeField] private AudioClip _musicClip;

    public AudioClip musicClip
    {
        get
        {
            return _musicClip;
        }
    }

    private void Start()
    {
        if (_musicClip)
        {
            SoundManager.CrossFadeMusic(_musicClip, 2f);
        }
    }
}
