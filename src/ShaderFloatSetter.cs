/*
 * Writes a float material property eased between start and end by the given ratio, using the
 * selected easing curve.
 */
using UnityEngine;

public class ShaderFloatSetter : ShaderParamSetterBase
{
    [SerializeField]
    private float start;

    [SerializeField]
    private float end;

    [SerializeField]
    private Easing.EaseType easeType;

    public override void UpdateValue(Material mat, string key, float ratio)
    {
        mat.SetFloat(key, Easing.GetEasingFunction(easeType).Invoke(start, end, ratio));
    }
}
