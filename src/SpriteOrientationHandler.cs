/*
 * Applies the orientation size to an exSprite, as width and height when it uses a custom size and
 * as its scale otherwise, then commits it.
 */
using UnityEngine;

public class SpriteOrientationHandler : SizeAndPositionOrientationHandler {
    [SerializeField]
    private exSprite m_Sprite = null;

    protected override void SetSize(Vector2 size) {
        // Without a sprite, this method does nothing.
        if (m_Sprite != null) {
            if (m_Sprite.customSize) {
                m_Sprite.width = size.x;
                m_Sprite.height = size.y;
            } else {
                m_Sprite.scale = size;
            }
            m_Sprite.Commit();
        }
    }
}
