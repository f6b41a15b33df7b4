/*
 * Provides coroutine helpers: Wait yields once per frame until summed frame time reaches a
 * duration, and Lerp yields a value between start and end shaped by an easing delegate. Each
 * easing curve maps progress t in 0..1 to eased progress; Out curves are 1 - In(1 - t), and InOut
 * curves run the In curve over the first half and the Out curve over the second, each squeezed
 * into half the range.
 */
using System.Collections;
using UnityEngine;

public static class Interpolator
{
    public delegate float InterpolatorType(float time);

    public static IEnumerator Wait(float duration, bool scaled = true)
    {
        float timer = 0;
        while (timer < duration)
        {
            yield return 0;
            timer += scaled ? Time.deltaTime : Time.unscaledDeltaTime;
        }
    }

    public static IEnumerator Lerp(float start, float end, float duration, InterpolatorType func, bool scaled = true)
    {
        var timer = 0f;
        // The first value comes from func(0) before any time passes and the last from func(1), so
        // both ends are yielded however short the duration; e.g. duration 1 with 0.4-second frames
        // yields func(0), func(0.4), func(0.8), then func(1) once timer reaches 1.2, and a zero
        // duration yields only the two ends.
        yield return start + func(0) * (end - start);
        while (true)
        {
            timer += scaled ? Time.deltaTime : Time.unscaledDeltaTime;
            if (timer >= duration) break;
            var value = func(timer / duration);
            yield return start + value * (end - start);
        }
        yield return start + func(1) * (end - start);
    }

    #region Functions

    public static readonly InterpolatorType BackIn = (t) =>
    {
        // Dips below zero before rising: BackIn(0.5) = 0.25 * (1.35079 - 1.70158) ≈ -0.088, while
        // BackIn(1) = 1.
        return t * t * (2.70158f * t - 1.70158f);
    };

    public static readonly InterpolatorType BackInOut = (t) =>
    {
        return t <= .5f ? BackIn(t * 2) / 2 : BackOut(t * 2 - 1) / 2 + .5f;
    };

    public static readonly InterpolatorType BackOut = (t) =>
    {
        return 1 - BackIn(1 - t);
    };

    public static readonly InterpolatorType BounceOut = (t) =>
    {
        return (float)BounceEaseOut(t, 0, 1, 1);
    };

    /// <summary>
    /// Piecewise parabolas over normalized t = t / d, with b as start and c as change; each
    /// compound t -= shifts t before it is squared, and every piece ends at c, e.g. 7.5625 * (1 /
    /// 2.75)² = 1 at the first break and 7.5625 * (0.125 / 2.75)² + 0.984375 = 1 at t = 1.
    /// </summary>
    private static double BounceEaseOut(double t, double b, double c, double d)
    {
        if ((t /= d) < (1 / 2.75))
        {
            return c * (7.5625 * t * t) + b;
        }
        else if (t < (2 / 2.75))
        {
            return c * (7.5625 * (t -= (1.5 / 2.75)) * t + .75) + b;
        }
        else if (t < (2.5 / 2.75))
        {
            return c * (7.5625 * (t -= (2.25 / 2.75)) * t + .9375) + b;
        }
        else
        {
            return c * (7.5625 * (t -= (2.625 / 2.75)) * t + .984375) + b;
        }
    }

    public static readonly InterpolatorType CubeIn = (t) =>
    {
        return t * t * t;
    };

    public static readonly InterpolatorType CubeInOut = (t) =>
    {
        return t <= .5f ? CubeIn(t * 2) / 2 : CubeOut(t * 2 - 1) / 2 + .5f;
    };

    public static readonly InterpolatorType CubeOut = (t) =>
    {
        return 1 - CubeIn(1 - t);
    };

    public static readonly InterpolatorType ElasticIn = (t) =>
    {
        return 1 - ElasticOut(1 - t);
    };

    public static readonly InterpolatorType ElasticInOut = (t) =>
    {
        return t <= .5f ? ElasticIn(t * 2) / 2 : ElasticOut(t * 2 - 1) / 2 + .5f;
    };

    public static readonly InterpolatorType ElasticOut = (t) =>
    {
        // ElasticOut(0) = sin(-π/2) + 1 = 0, but at t = 1 the decay factor 2^-10 leaves about
        // 1.0005 rather than exactly 1.
        return Mathf.Pow(2, -10 * t) * Mathf.Sin((t - .075f) * (2 * Mathf.PI) / .3f) + 1;
    };

    public static readonly InterpolatorType ExpoIn = (t) =>
    {
        return Mathf.Pow(2, 10 * (t - 1));
    };

    public static readonly InterpolatorType ExpoInOut = (t) =>
    {
        return t < .5f ? ExpoIn(t * 2) / 2 : ExpoOut(t * 2 - 1) / 2 + .5f;
    };

    public static readonly InterpolatorType ExpoOut = (t) =>
    {
        return 1 - ExpoIn(1 - t);
    };

    public static readonly InterpolatorType Linear = (t) =>
    {
        return t;
    };

    public static readonly InterpolatorType QuadIn = (t) =>
    {
        return t * t;
    };
    
    public static readonly InterpolatorType EaseOutBack = (t) =>
    {
        return ((t - 1) * (t - 1) * ((2.70158f) * (t - 1) + 1.70158f) + 1);
    };
    
    public static readonly InterpolatorType EaseInBack = (t) =>
    {
        return (t * t * ((2.70158f) * t - 1.70158f));
    };

    public static readonly InterpolatorType QuadInOut = (t) =>
    {
        // Example: QuadInOut(0.25) = QuadIn(0.5) / 2 = 0.125 and QuadInOut(0.75) = QuadOut(0.5) /
        // 2 + 0.5 = 0.875; both halves meet at 0.5.
        return t <= .5f ? QuadIn(t * 2) / 2 : QuadOut(t * 2 - 1) / 2 + .5f;
    };

    public static readonly InterpolatorType QuadOut = (t) =>
    {
        return 1 - QuadIn(1 - t);
    };

    public static readonly InterpolatorType SineIn = (t) =>
    {
        return -Mathf.Cos(Mathf.PI / 2 * t) + 1;
    };

    public static readonly InterpolatorType SineInOut = (t) =>
    {
        return -Mathf.Cos(Mathf.PI * t) / 2 + .5f;
    };

    public static readonly InterpolatorType SineOut = (t) =>
    {
        return Mathf.Sin(Mathf.PI / 2 * t);
    };
    #endregion
}
