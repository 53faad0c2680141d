// Stand-in for DOTween's Tween, Tweener and TweenCallback (DG.Tweening): a tween runs over its duration on the engine's clock.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// A tween or a sequence. A tween made by a shortcut or by DOTween.Sequence() plays at once (autoplay); one that
    /// is inserted into a sequence is then run by that sequence.
    /// </summary>
    public abstract class Tween
    {
        internal object _id;
        internal TweenCallback _onComplete;
        internal Ease _ease;
        internal float _duration;
        internal float _elapsed;
        internal Sequence _sequence;
        private bool _started;
        private bool _completed;
        private bool _killed;

        internal Tween(Ease ease)
        {
            _ease = ease;
        }

        /// <summary>Killed, itself or the sequence that runs it.</summary>
        internal bool IsKilled
        {
            get { return _sequence != null ? _sequence.IsKilled : _killed; }
        }

        internal bool IsCompleted
        {
            get { return _completed; }
        }

        internal void MarkKilled()
        {
            _killed = true;
        }

        /// <summary>Reads the start values from the target, once, when the tween starts.</summary>
        internal abstract void Startup();

        /// <summary>Shows the tween at a point of its timeline; false when its target is gone.</summary>
        internal abstract bool Render(float time);

        /// <summary>
        /// Moves the tween to a point of its timeline (clamped to 0..duration), starting it first if need be, and
        /// completes it (firing OnComplete) once it reaches its end. False when a target is gone.
        /// </summary>
        internal bool Goto(float time)
        {
            if (_completed)
            {
                return true;
            }
            time = Math.Max(0f, Math.Min(time, _duration));
            if (!_started)
            {
                _started = true;
                Startup();
            }
            if (!Render(time))
            {
                return false;
            }
            if (time >= _duration && !IsKilled)
            {
                _completed = true;
                if (_onComplete != null)
                {
                    try
                    {
                        _onComplete();
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogException(e);
                    }
                }
            }
            return true;
        }

        /// <summary>Back to the beginning, as if it had not started (for ChangeStartValue).</summary>
        internal void Rewind()
        {
            _elapsed = 0f;
            _completed = false;
        }

        /// <summary>The eased point of the timeline, as a fraction 0..1 (beyond, for the overshooting eases).</summary>
        internal float EasedPosition(float time)
        {
            return EaseCurve.Evaluate(_ease, _duration > 0f ? time / _duration : 1f);
        }

        internal bool Matches(object targetOrId)
        {
            return Same(_id, targetOrId) || Same(Target, targetOrId);
        }

        /// <summary>The object the tween changes, if any.</summary>
        internal virtual object Target
        {
            get { return null; }
        }

        private static bool Same(object a, object b)
        {
            if (a == null || b == null)
            {
                return false;
            }
            if (a is UnityEngine.Object || b is UnityEngine.Object)
            {
                return ReferenceEquals(a, b);
            }
            return a.Equals(b);
        }
    }

    /// <summary>A tween of one value of one target.</summary>
    public abstract class Tweener : Tween
    {
        internal Tweener()
            : base(Ease.Unset)
        {
        }

        /// <summary>
        /// Sets the value the tween starts from (instead of the target's value when it starts) and rewinds it; a
        /// positive duration also replaces its duration. A value of the wrong type is logged and ignored.
        /// </summary>
        public Tweener ChangeStartValue(object newStartValue, float newDuration = -1)
        {
            if (!SetStartValue(newStartValue))
            {
                UnityEngine.Debug.LogError("DOTween: ChangeStartValue: the new start value (" + newStartValue
                    + ") is not of the tween's type");
                return this;
            }
            if (newDuration > 0f)
            {
                _duration = newDuration;
            }
            Rewind();
            return this;
        }

        internal abstract bool SetStartValue(object value);
    }

    /// <summary>A tweener of a value of type T, read and written through the target's property.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly UnityEngine.Object _target;
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly Func<T, T, float, T> _lerp;
        private readonly T _endValue;
        private T _startValue;
        private bool _startValueSet;

        public ValueTweener(UnityEngine.Object target, Func<T> getter, Action<T> setter, Func<T, T, float, T> lerp, T endValue, float duration)
        {
            _target = target;
            _getter = getter;
            _setter = setter;
            _lerp = lerp;
            _endValue = endValue;
            _duration = Math.Max(0f, duration);
            TweenManager.Track(this);
        }

        internal override object Target
        {
            get { return _target; }
        }

        internal override void Startup()
        {
            if (!_startValueSet && !TargetMissing())
            {
                _startValue = _getter();
                _startValueSet = true;
            }
        }

        internal override bool Render(float time)
        {
            if (TargetMissing())
            {
                return false;
            }
            _setter(_lerp(_startValue, _endValue, EasedPosition(time)));
            return true;
        }

        /// <summary>The target is destroyed, or is a component of a destroyed object (DOTween's safe mode then drops the tween).</summary>
        private bool TargetMissing()
        {
            UnityEngine.Component component = _target as UnityEngine.Component;
            return _target == null || (component != null && component.gameObject == null);
        }

        internal override bool SetStartValue(object value)
        {
            if (value is T typed)
            {
                _startValue = typed;
            }
            else if (typeof(T) == typeof(float) && (value is double || value is int || value is long || value is decimal))
            {
                _startValue = (T)(object)Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (typeof(T) == typeof(UnityEngine.Vector2) && value is UnityEngine.Vector3 v3)
            {
                _startValue = (T)(object)(UnityEngine.Vector2)v3;
            }
            else if (typeof(T) == typeof(UnityEngine.Vector3) && value is UnityEngine.Vector2 v2)
            {
                _startValue = (T)(object)(UnityEngine.Vector3)v2;
            }
            else
            {
                return false;
            }
            _startValueSet = true;
            return true;
        }
    }
}
