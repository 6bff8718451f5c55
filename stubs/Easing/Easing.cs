// Stand-in for the Easing script library (the standard easing equations): an ease type picks a
// function that maps start, end and a 0..1 ratio to a value, and Color eases each channel.
using System;
using UnityEngine;

/// <summary>
/// Each ease type picks its curve by its position in the enum, so the enum and the curve table must
/// stay in the same order. The chosen 0..1 curve is then scaled into start..end: easeInQuad with
/// start 2, end 6 and t 0.5 gives 2 + 4 × 0.25 = 3.
/// </summary>
public static class Easing
{
    public enum EaseType
    {
        linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce, easeOutBounce, easeInOutBounce,
        easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic,
    }

    public delegate float EasingFunction(float start, float end, float t);

    // Each curve is written for start 0 and end 1; the result is scaled into start..end.
    static readonly Func<float, float>[] curves =
    {
        t => t,
        t => t * t,
        t => 1f - (1f - t) * (1f - t),
        t => InOut(t, x => x * x),
        t => t * t * t,
        t => Out(t, x => x * x * x),
        t => InOut(t, x => x * x * x),
        t => t * t * t * t,
        t => Out(t, x => x * x * x * x),
        t => InOut(t, x => x * x * x * x),
        t => t * t * t * t * t,
        t => Out(t, x => x * x * x * x * x),
        t => InOut(t, x => x * x * x * x * x),
        t => 1f - MathF.Cos(t * MathF.PI / 2f),
        t => MathF.Sin(t * MathF.PI / 2f),
        t => (1f - MathF.Cos(t * MathF.PI)) / 2f,
        ExpoIn,
        t => Out(t, ExpoIn),
        t => InOut(t, ExpoIn),
        CircIn,
        t => Out(t, CircIn),
        t => InOut(t, CircIn),
        t => Out(t, BounceOut),
        BounceOut,
        t => InOut(t, x => Out(x, BounceOut)),
        BackIn,
        t => Out(t, BackIn),
        t => InOut(t, BackIn),
        ElasticIn,
        t => Out(t, ElasticIn),
        t => InOut(t, ElasticIn),
    };

    public static EasingFunction GetEasingFunction(EaseType type)
    {
        Func<float, float> curve = curves[(int)type];
        return (start, end, t) => start + (end - start) * curve(t);
    }

    public static Color Color(this EasingFunction ease, Color start, Color end, float t)
    {
        return new Color(ease(start.r, end.r, t), ease(start.g, end.g, t), ease(start.b, end.b, t), ease(start.a, end.a, t));
    }

    static float Out(float t, Func<float, float> easeIn) { return 1f - easeIn(1f - t); }

    static float InOut(float t, Func<float, float> easeIn)
    {
        return t < 0.5f ? easeIn(t * 2f) / 2f : 1f - easeIn((1f - t) * 2f) / 2f;
    }

    static float ExpoIn(float t) { return t <= 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f)); }

    static float CircIn(float t) { return 1f - MathF.Sqrt(1f - t * t); }

    static float BackIn(float t) { return t * t * (2.70158f * t - 1.70158f); }

    static float ElasticIn(float t)
    {
        if (t <= 0f || t >= 1f) return t;
        return -MathF.Pow(2f, 10f * (t - 1f)) * MathF.Sin((t - 1.075f) * 2f * MathF.PI / 0.3f);
    }

    static float BounceOut(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
