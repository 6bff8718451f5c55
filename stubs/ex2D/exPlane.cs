// Stand-in for the ex2D sprite kit's plane, the base of its sprites: drawing is a renderer's work,
// so it holds the size, anchor, offset and camera that callers set, and works out the rectangle
// they cover; Commit (which rebuilds the mesh in the kit) has nothing to do.
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class exPlane : MonoBehaviour
{
    public enum Anchor { TopLeft, TopCenter, TopRight, MidLeft, MidCenter, MidRight, BotLeft, BotCenter, BotRight }

    public Anchor anchor = Anchor.MidCenter;
    public Vector2 offset = Vector2.zero;
    public float width;
    public float height;
    public Camera renderCamera;

    // The local rectangle the plane covers, placed by its anchor and offset.
    public Rect boundingRect
    {
        get
        {
            int a = (int)anchor;
            float x = offset.x - width * (a % 3) * 0.5f;
            float y = offset.y - height * (2 - a / 3) * 0.5f;
            return new Rect(x, y, width, height);
        }
    }

    // Whether the sprite's object is active (the engine's old shortcut, as callers use it on sprites).
    public bool active
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }

    public void Commit() { }
}
