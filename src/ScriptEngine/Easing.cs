/*
 * Names easing curves and evaluates them. Parse turns a case-insensitive name into an Easing, and
 * Evaluate maps progress t through the matching formula; None and any unmatched value fall back to
 * linear. In and Out forms mirror each other, and each InOut form joins a scaled In below t=0.5 to
 * a scaled Out above it, meeting at 0.5.
 */
using System;
using UnityEngine;

namespace ScriptEngine
{
    /// <summary>
    /// Easing curves for tweens, each mapping progress 0..1 to 0..1.
    /// </summary>
    public enum Easing
    {
        None,
        QuadIn,
        QuadOut,
        QuadInOut,
        CubicIn,
        CubicOut,
        CubicInOut,
        QuartIn,
        QuartOut,
        QuartInOut,
        SineIn,
        SineOut,
        SineInOut,
        ExpoIn,
        ExpoOut,
        ExpoInOut,
        BackIn,
        BackOut,
        BackInOut,
    }

    public static class EasingFunction
    {
        private const float BackOvershoot = 1.70158f;

        /// <summary>
        /// A name that is no Easing gives None.
        /// </summary>
        public static Easing Parse(string name)
        {
            Easing easing;
            // Enum.TryParse also accepts a numeric string and gives that number as an Easing even
            // when no member has it; Evaluate then treats it as linear.
            return Enum.TryParse(name, true, out easing) ? easing : Easing.None;
        }

        public static float Evaluate(Easing easing, float t)
        {
            switch (easing)
            {
                case Easing.QuadIn: return t * t;
                case Easing.QuadOut: return t * (2f - t);
                // At t=0.25 this gives 2*0.0625 = 0.125; at t=0.75 it gives -1 + 2.5*0.75 = 0.875.
                case Easing.QuadInOut: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Easing.CubicIn: return t * t * t;
                case Easing.CubicOut: { float u = t - 1f; return u * u * u + 1f; }
                // At t=0.75: (-0.25)*(-0.5)*(-0.5) + 1 = 0.9375.
                case Easing.CubicInOut: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
                case Easing.QuartIn: return t * t * t * t;
                case Easing.QuartOut: { float u = t - 1f; return 1f - u * u * u * u; }
                case Easing.QuartInOut: { float u = t - 1f; return t < 0.5f ? 8f * t * t * t * t : 1f - 8f * u * u * u * u; }
                case Easing.SineIn: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case Easing.SineOut: return Mathf.Sin(t * Mathf.PI / 2f);
                case Easing.SineInOut: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
                // Without the guard, t=0 would give 2^-10, about 0.001, instead of 0; ExpoOut
                // guards t=1 the same way.
                case Easing.ExpoIn: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
                case Easing.ExpoOut: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
                case Easing.ExpoInOut:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
                // Dips below 0 early on: at t=0.2 it gives 0.04 * (0.54 - 1.70), about -0.046.
                case Easing.BackIn: return t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
                case Easing.BackOut: { float u = t - 1f; return u * u * ((BackOvershoot + 1f) * u + BackOvershoot) + 1f; }
                case Easing.BackInOut:
                {
                    // About 2.595, a larger overshoot used in each half of the InOut curve.
                    float s = BackOvershoot * 1.525f;
                    return t < 0.5f
                        ? (2f * t) * (2f * t) * ((s + 1f) * 2f * t - s) / 2f
                        : ((2f * t - 2f) * (2f * t - 2f) * ((s + 1f) * (2f * t - 2f) + s) + 2f) / 2f;
                }
                default: return t;
            }
        }
    }
}
