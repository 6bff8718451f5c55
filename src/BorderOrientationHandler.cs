/*
 * Writes a size passed to SetSize into the border's width and height, then commits the border.
 */
using UnityEngine;

public class BorderOrientationHandler : SizeAndPositionOrientationHandler {
    [SerializeField]
    private exSpriteBorder m_Border;

    protected override void SetSize(Vector2 size) {
        m_Border.width = size.x;
        m_Border.height = size.y;
        m_Border.Commit();
    }
}
