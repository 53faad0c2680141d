// Stand-in for DOTween's Sequence (DG.Tweening): runs the tweens inserted into it, each from its own position, and completes after the last.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> _items = new List<KeyValuePair<float, Tween>>();

        internal Sequence()
            : base(Ease.Linear)
        {
            TweenManager.Track(this);
        }

        /// <summary>Takes the tween over: it starts when the sequence reaches the position, in seconds.</summary>
        internal void Add(float atPosition, Tween tween)
        {
            if (tween == null || tween == this || tween._sequence != null)
            {
                return;
            }
            TweenManager.Untrack(tween);
            tween._sequence = this;
            atPosition = Math.Max(0f, atPosition);
            _items.Add(new KeyValuePair<float, Tween>(atPosition, tween));
            _duration = Math.Max(_duration, atPosition + tween._duration);
        }

        internal override void Startup()
        {
        }

        internal override bool Render(float time)
        {
            float position = EasedPosition(time) * _duration;
            foreach (KeyValuePair<float, Tween> item in _items.ToArray())
            {
                if (IsKilled)
                {
                    break;
                }
                if (position >= item.Key && !item.Value.IsCompleted)
                {
                    // At the sequence's end every tween is at its own end, whatever the rounding of the subtraction.
                    float local = time >= _duration ? item.Value._duration : position - item.Key;
                    if (!item.Value.Goto(local))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
