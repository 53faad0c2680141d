/*
 * Plays the assigned clip once as a sound effect on Start.
 */
using UnityEngine;

public class SfxOnStart : MonoBehaviour
{
    [SerializeField] private AudioClip _audioClip;

    private void Start()
    {
        SoundManager.PlaySfx(_audioClip);
    }
}
