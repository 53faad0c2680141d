// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions (DG.Tweening): ease, id, OnComplete, sequence Insert, Play.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>Sets the ease; Unset means the default ease (OutQuad).</summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t._ease = ease;
            }
            return t;
        }

        /// <summary>Sets the id that DOTween.Kill finds the tween by.</summary>
        public static T SetId<T>(this T t, object id) where T : Tween
        {
            if (t != null)
            {
                t._id = id;
            }
            return t;
        }

        /// <summary>Sets the callback fired when the tween reaches its end (not when it is killed).</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t._onComplete = action;
            }
            return t;
        }

        /// <summary>Puts a tween into the sequence at the given time, in seconds from the sequence's start.</summary>
        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null)
            {
                s.Add(atPosition, t);
            }
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Plays the tween; tweens already play from the moment they are made, so this changes nothing.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }
    }
}
