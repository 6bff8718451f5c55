/*
 * Animates local scale along one axis from start to end over time seconds. The other two scale
 * components are left untouched.
 */
using UnityEngine;
using System.Collections;

public class SingleAxisScaleAnimation : UIAnimationBase
{
    [SerializeField]
    private float start;

    [SerializeField]
    private float end;

    [SerializeField]
    private Axis axis;

    [SerializeField]
    private Easing.EaseType easeType;

    [SerializeField]
    private float time = 1.0f;

    protected override IEnumerator AnimationRoutine()
    {
        Transform tr = transform;

        float s = start;
        float e = end;

        Easing.EasingFunction ease = Easing.GetEasingFunction(easeType);
        Vector3 scale;

        for (float t = 0.0f; t < time; t += deltaTime)
        {
            // Reads localScale fresh each frame, so changes made elsewhere to the other axes
            // survive.
            scale = tr.localScale;

            // The Axis value is cast to a Vector3 component index, so it must map to 0, 1 or 2.
            // Any other index makes the Vector3 indexer throw.
            scale[(int)axis] = ease(s, e, t / time);

            tr.localScale = scale;

            yield return null;
        }

        scale = tr.localScale;

        scale[(int)axis] = e;

        tr.localScale = scale;
    }
}
