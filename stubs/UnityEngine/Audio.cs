// Stand-in for UnityEngine's audio (AudioSource, AudioClip, Audio.AudioMixer, AudioMixerGroup): silent, but a source plays for its clip's length on the game clock.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        /// <summary>Keeps the value of an exposed parameter.</summary>
        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return _values.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }
}

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public float length { get; private set; }

        public bool preloadAudioData { get; } = true;

        /// <summary>A silent clip of lengthSamples samples at frequency per second.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name,
                length = frequency > 0 ? (float)lengthSamples / frequency : 0f
            };
        }

        /// <summary>A clip's silent data is always there: loading and unloading succeed.</summary>
        public bool LoadAudioData()
        {
            return true;
        }

        public bool UnloadAudioData()
        {
            return true;
        }
    }

    /// <summary>Plays nothing aloud: isPlaying holds from Play until the clip's length has passed on Time.time (always, when looping).</summary>
    public sealed class AudioSource : Behaviour
    {
        private bool _playing;
        private bool _paused;
        private float _startTime;
        private float _pausedAt;
        private float _oneShotsEnd = float.NegativeInfinity;

        public AudioClip clip { get; set; }

        public bool mute { get; set; }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying
        {
            get
            {
                if (_paused)
                {
                    return false;
                }
                if (Time.time < _oneShotsEnd)
                {
                    return true;
                }
                if (!_playing || clip == null)
                {
                    return false;
                }
                return loop || Time.time - _startTime < clip.length;
            }
        }

        public void Play()
        {
            _playing = clip != null;
            _paused = false;
            _startTime = Time.time;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _oneShotsEnd = float.NegativeInfinity;
        }

        public void Pause()
        {
            if (!_paused)
            {
                _paused = true;
                _pausedAt = Time.time;
            }
        }

        public void UnPause()
        {
            if (_paused)
            {
                _paused = false;
                float pausedFor = Time.time - _pausedAt;
                _startTime += pausedFor;
                _oneShotsEnd += pausedFor;
            }
        }

        /// <summary>Plays over whatever plays already; the source counts as playing until the shot ends.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                return;
            }
            _oneShotsEnd = Mathf.Max(_oneShotsEnd, Time.time + clip.length);
        }
    }
}
