using System.Collections;
using UnityEngine;

namespace Temple
{
    /// <summary>
    /// Audio helpers to run as coroutines.
    /// </summary>
    public static class AudioExt
    {
        /// <summary>
        /// Moves the source's volume to the target over the duration, one step a frame.
        /// </summary>
        public static IEnumerator FadeVolume(float target, float duration, AudioSource source)
        {
            float start = source.volume;
            for (float time = 0f; time < duration; time += Time.deltaTime)
            {
                source.volume = Mathf.Lerp(start, target, time / duration);
                yield return null;
            }
            source.volume = target;
        }
    }
}
