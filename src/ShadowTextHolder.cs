/*
 * Shows one string in a text and its shadow on a chosen layer, and pulses the alpha of both and of
 * the background sprite every frame.
 */
using UnityEngine;

public class ShadowTextHolder : MonoBehaviour
{
    [SerializeField] private TextMesh text;
    [SerializeField] private TextMesh shadow;

    [SerializeField] private exSprite bg;

    public void SetText(string text, int layer)
    {
        this.text.gameObject.SetLayer(layer);
        this.shadow.gameObject.SetLayer(layer);

        this.text.text = text;
        this.shadow.text = text;
    }

    /// <summary>
    /// Static, so it is shared by every instance; each Update overwrites it with the same
    /// time-based value.
    /// </summary>
    static float alpha = 1f;
    private void Update()
    {
        // |cos(1.5t)| runs from 1 down to 0 and back every π/1.5, about 2.09 seconds.
        alpha = Mathf.Abs(Mathf.Cos(Time.timeSinceLevelLoad * 1.5f));

        shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, alpha);
        text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);

        bg.color = new Color(bg.color.r, bg.color.g, bg.color.b, alpha);
        bg.Commit();
    }
}
