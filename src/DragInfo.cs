using UnityEngine;

/// <summary>
/// One step of a screen drag: where the finger is and how far it moved since the last frame.
/// </summary>
public class DragInfo
{
    public Vector2 position;
    public Vector2 delta;
}
