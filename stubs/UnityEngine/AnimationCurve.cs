// Stand-in for UnityEngine.AnimationCurve and Keyframe: Hermite curves evaluated as Unity does (clamped at both ends).
using System;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    /// <summary>In a JSON asset: {"keys": [{"time": 0, "value": 0, "inTangent": 0, "outTangent": 1}, ...]}.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        [JsonProperty("keys")]
        private Keyframe[] _keys = new Keyframe[0];

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>A copy of the keys, in time order.</summary>
        public Keyframe[] keys
        {
            get { return (Keyframe[])Sorted().Clone(); }
            set { _keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone(); }
        }

        public int length
        {
            get { return Sorted().Length; }
        }

        /// <summary>
        /// Outside the keys this always clamps to the first or last value, since this stub has no
        /// preWrapMode or postWrapMode, which in Unity can make the curve loop or ping-pong
        /// instead.
        /// </summary>
        public float Evaluate(float time)
        {
            Keyframe[] keys = Sorted();
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            Keyframe last = keys[keys.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            int i = 1;
            while (keys[i].time < time)
            {
                i++;
            }
            Keyframe a = keys[i - 1];
            Keyframe b = keys[i];
            float dt = b.time - a.time;
            if (dt <= 0f || float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
            {
                return a.value;
            }
            float t = (time - a.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float m0 = a.outTangent * dt;
            float m1 = b.inTangent * dt;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * m0 + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * m1;
        }

        /// <summary>The keys put in time order, if they are not (keys read from JSON may not be).</summary>
        private Keyframe[] Sorted()
        {
            if (_keys == null)
            {
                _keys = new Keyframe[0];
            }
            for (int i = 1; i < _keys.Length; i++)
            {
                if (_keys[i].time < _keys[i - 1].time)
                {
                    _keys = _keys.OrderBy(k => k.time).ToArray();
                    break;
                }
            }
            return _keys;
        }
    }
}
