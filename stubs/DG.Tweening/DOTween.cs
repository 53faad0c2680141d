// Stand-in for DOTween's static DOTween class (DG.Tweening), with the updater that runs the playing tweens on the engine's clock.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>A new empty sequence; it plays at once.</summary>
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>
        /// Kills the playing tweens whose id (SetId) or target is the given object; with complete, each first jumps to
        /// its end and fires OnComplete. Tweens inside a sequence go with their sequence. Tells how many were killed.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            return TweenManager.Kill(targetOrId, complete);
        }
    }

    /// <summary>
    /// Keeps the playing tweens and advances them by Time.deltaTime at the start of each frame, through
    /// EngineHost.BeforeFrame. A tween done or whose target is destroyed is dropped; after EngineHost.Reset (a new
    /// EngineHost.Run) the tweens of the earlier run are dropped too.
    /// </summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static int _run;

        static TweenManager()
        {
            EngineHost.BeforeFrame += Update;
        }

        public static void Track(Tween tween)
        {
            CheckReset();
            _tweens.Add(tween);
        }

        public static void Untrack(Tween tween)
        {
            _tweens.Remove(tween);
        }

        public static int Kill(object targetOrId, bool complete)
        {
            CheckReset();
            int count = 0;
            foreach (Tween tween in _tweens.ToArray())
            {
                if (tween.IsKilled || !tween.Matches(targetOrId))
                {
                    continue;
                }
                if (complete)
                {
                    tween.Goto(tween._duration);
                }
                tween.MarkKilled();
                _tweens.Remove(tween);
                count++;
            }
            return count;
        }

        private static void Update()
        {
            CheckReset();
            float delta = Time.deltaTime;
            foreach (Tween tween in _tweens.ToArray())
            {
                if (tween.IsKilled)
                {
                    continue;
                }
                tween._elapsed += delta;
                bool alive = tween.Goto(tween._elapsed);
                if (!alive || tween.IsCompleted)
                {
                    tween.MarkKilled();
                    _tweens.Remove(tween);
                }
            }
        }

        private static void CheckReset()
        {
            if (EngineHost.Run != _run)
            {
                foreach (Tween tween in _tweens)
                {
                    tween.MarkKilled();
                }
                _tweens.Clear();
            }
            _run = EngineHost.Run;
        }
    }
}
