// Stand-in for the ex2D sprite kit's bitmap-font text: holds the text and colours; with no font
// drawn here every line measures zero.
using UnityEngine;

public class exSpriteFont : exSpriteBase
{
    public string text = "";
    public Color topColor = Color.white;
    public Color botColor = Color.white;
    public float lineSpacing;

    public void CalculateSize(out float[] widths, out float[] heights, out float left, out float right, out float top, out float bottom)
    {
        int lines = (text ?? "").Split('\n').Length;
        widths = new float[lines];
        heights = new float[lines];
        left = right = top = bottom = 0f;
    }
}
