/*
 * Drives a shader property over time on the materials a subclass exposes. Each frame's progress
 * ratio goes to a pluggable setter, which decides the property type and the easing. Initialize,
 * and Awake when enabled, reset the property to ratio 0.
 */
using UnityEngine;
using System.Collections;

public abstract class ShaderParamAnimationBase : UIAnimationBase
{
    [SerializeField]
    protected GameObject target;

    [SerializeField]
    private float time;

    [SerializeField]
    private string key;

    [SerializeField]
    private ShaderParamSetterBase paramSetter;

    [SerializeField]
    private bool resetOnAwake;

    protected abstract Material[] materials { get; }

    private void Awake()
    {
        if (resetOnAwake)
            Reset();
    }

    public void Reset()
    {
        foreach (Material mat in materials)
            paramSetter.UpdateValue(mat, key, 0.0f);
    }

    protected override void Initialize()
    {
        Reset();
    }

    protected override IEnumerator AnimationRoutine()
    {
        Renderer r = target.renderer;

        // The ratio t/time runs from 0 toward 1 but stops before reaching it, so the write after
        // the loop is what applies ratio 1.
        for (float t = 0.0f; t < time; t += deltaTime)
        {
            foreach (Material mat in materials)
                paramSetter.UpdateValue(mat, key, t / time);

            yield return null;
        }

        foreach (Material mat in materials)
            paramSetter.UpdateValue(mat, key, 1.0f);
    }
}
