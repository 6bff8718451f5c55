/*
 * Applies colors from ColorTweenBase to the assigned TextMesh, reading its current color as the
 * default.
 */
using UnityEngine;

// TextMeshのカラーを変更する
public class TextMeshColorTween : ColorTweenBase
{
    [SerializeField]
    TextMesh textMesh;

    protected override GameObject targetObject
    { get { return textMesh.gameObject; } }

    protected override Color GetDefaultColor()
    { return textMesh.color; }

    protected override void OnColorUpdated(Color color)
    { textMesh.color = color; }
}
