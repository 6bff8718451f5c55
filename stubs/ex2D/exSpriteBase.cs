// Stand-in for the ex2D sprite kit's sprite base: the scale callers set, and the grey look that
// only a renderer would show.
using UnityEngine;

public class exSpriteBase : exPlane
{
    public Vector2 scale = Vector2.one;

    public void SetActiveGrayScale(bool gray) { }
}
