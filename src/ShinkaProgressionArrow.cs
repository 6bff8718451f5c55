/*
 * Drives a gauge material through three shader properties: _Ratio for the fill, the alpha of
 * _Color for intensity, and _ScrollSpeed for animation.
 */
using UnityEngine;

public class ShinkaProgressionArrow : MonoBehaviour
{
    [SerializeField] private MeshRenderer gaugeSprite = null;

    [SerializeField] private float scrollSpeed;

    public void SetRatio(float ratio)
    {
        gaugeSprite.material.SetFloat("_Ratio", ratio);
    }

    public void SetColor(float ratio)
    {
        Color color = Color.white;
        // Maps a ratio of 0 to 1 onto an alpha of 0.5 to 1, so a ratio of 0.4 gives 0.7.
        color.a = 0.5f + 0.5f * ratio;
        gaugeSprite.material.SetColor("_Color", color);
    }

    public void Scroll(bool enable)
    {
        if (enable)
        {
            gaugeSprite.material.SetFloat("_ScrollSpeed", scrollSpeed);
        }
        else
        {
            gaugeSprite.material.SetFloat("_ScrollSpeed", 0.0f);
        }
    }
}
