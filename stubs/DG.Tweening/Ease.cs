// Stand-in for DOTween's Ease (DG.Tweening): the ease names, in the library's order, and their curves.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// The ease of a tween. The game sets it in code (OutBounce, InBack) and from serialized settings assets, which may
    /// name any of these; the order matches the library's, so a value stored as a number means the same ease.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
        InQuint,
        OutQuint,
        InOutQuint,
        InExpo,
        OutExpo,
        InOutExpo,
        InCirc,
        OutCirc,
        InOutCirc,
        InElastic,
        OutElastic,
        InOutElastic,
        InBack,
        OutBack,
        InOutBack,
        InBounce,
        OutBounce,
        /// <summary>
        /// The library's Ease continues after InOutBounce with Flash, InFlash, OutFlash, InOutFlash
        /// and two internal values. This stub has none of them, so those eases cannot be named
        /// here.
        /// </summary>
        InOutBounce
    }

    /// <summary>The curves: the standard easing equations, from 0 at the start to 1 at the end.</summary>
    internal static class EaseCurve
    {
        /// <summary>The ease an unset tween gets, as the library's default settings give.</summary>
        public const Ease Default = Ease.OutQuad;

        private const double Overshoot = 1.70158;

        public static float Evaluate(Ease ease, float position)
        {
            if (position <= 0f)
            {
                return 0f;
            }
            if (position >= 1f)
            {
                return 1f;
            }
            double t = position;
            switch (ease)
            {
                case Ease.Unset:
                    return Evaluate(Default, position);
                case Ease.Linear:
                    return position;
                case Ease.InSine:
                    return (float)(1 - Math.Cos(t * Math.PI / 2));
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine:
                    return (float)(-(Math.Cos(Math.PI * t) - 1) / 2);
                case Ease.InQuad:
                    return (float)In(t, 2);
                case Ease.OutQuad:
                    return (float)Out(t, 2);
                case Ease.InOutQuad:
                    return (float)InOut(t, 2);
                case Ease.InCubic:
                    return (float)In(t, 3);
                case Ease.OutCubic:
                    return (float)Out(t, 3);
                case Ease.InOutCubic:
                    return (float)InOut(t, 3);
                case Ease.InQuart:
                    return (float)In(t, 4);
                case Ease.OutQuart:
                    return (float)Out(t, 4);
                case Ease.InOutQuart:
                    return (float)InOut(t, 4);
                case Ease.InQuint:
                    return (float)In(t, 5);
                case Ease.OutQuint:
                    return (float)Out(t, 5);
                case Ease.InOutQuint:
                    return (float)InOut(t, 5);
                case Ease.InExpo:
                    return (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo:
                    return (float)(1 - Math.Pow(2, -10 * t));
                case Ease.InOutExpo:
                    return (float)(t < 0.5 ? Math.Pow(2, 20 * t - 10) / 2 : (2 - Math.Pow(2, -20 * t + 10)) / 2);
                case Ease.InCirc:
                    return (float)(1 - Math.Sqrt(1 - t * t));
                case Ease.OutCirc:
                    return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc:
                    return (float)(t < 0.5
                        ? (1 - Math.Sqrt(1 - 4 * t * t)) / 2
                        : (Math.Sqrt(1 - Math.Pow(-2 * t + 2, 2)) + 1) / 2);
                case Ease.InElastic:
                    return (float)(-Math.Pow(2, 10 * t - 10) * Math.Sin((t * 10 - 10.75) * (2 * Math.PI / 3)));
                case Ease.OutElastic:
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                case Ease.InOutElastic:
                    return (float)(t < 0.5
                        ? -(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125) * (2 * Math.PI / 4.5))) / 2
                        : Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125) * (2 * Math.PI / 4.5)) / 2 + 1);
                case Ease.InBack:
                    return (float)((Overshoot + 1) * t * t * t - Overshoot * t * t);
                case Ease.OutBack:
                    return (float)(1 + (Overshoot + 1) * Math.Pow(t - 1, 3) + Overshoot * Math.Pow(t - 1, 2));
                case Ease.InOutBack:
                    {
                        double s = Overshoot * 1.525;
                        return (float)(t < 0.5
                            ? Math.Pow(2 * t, 2) * ((s + 1) * 2 * t - s) / 2
                            : (Math.Pow(2 * t - 2, 2) * ((s + 1) * (t * 2 - 2) + s) + 2) / 2);
                    }
                case Ease.InBounce:
                    return (float)(1 - OutBounce(1 - t));
                case Ease.OutBounce:
                    return (float)OutBounce(t);
                case Ease.InOutBounce:
                    return (float)(t < 0.5 ? (1 - OutBounce(1 - 2 * t)) / 2 : (1 + OutBounce(2 * t - 1)) / 2);
                default:
                    return Evaluate(Default, position);
            }
        }

        private static double In(double t, int power)
        {
            return Math.Pow(t, power);
        }

        private static double Out(double t, int power)
        {
            return 1 - Math.Pow(1 - t, power);
        }

        private static double InOut(double t, int power)
        {
            return t < 0.5 ? Math.Pow(2, power - 1) * Math.Pow(t, power) : 1 - Math.Pow(-2 * t + 2, power) / 2;
        }

        private static double OutBounce(double t)
        {
            const double n = 7.5625;
            const double d = 2.75;
            if (t < 1 / d)
            {
                return n * t * t;
            }
            if (t < 2 / d)
            {
                t -= 1.5 / d;
                return n * t * t + 0.75;
            }
            if (t < 2.5 / d)
            {
                t -= 2.25 / d;
                return n * t * t + 0.9375;
            }
            t -= 2.625 / d;
            return n * t * t + 0.984375;
        }
    }
}
