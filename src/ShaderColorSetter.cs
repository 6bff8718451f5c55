/*
 * Writes a material color property eased between two serialized colors by the given ratio, using
 * the selected easing curve.
 */
using UnityEngine;

public class ShaderColorSetter : ShaderParamSetterBase
{
    [SerializeField]
    private Easing.EaseType easeType;

    [SerializeField]
    private Color start = Color.white;

    [SerializeField]
    private Color end = Color.white;

    public override void UpdateValue(Material mat, string key, float ratio)
    {
        mat.SetColor(key, Easing.GetEasingFunction(easeType).Color(start, end, ratio));
    }
}
