/*
 * Fits a sprite or sprite border to the width and height of the exSpriteBorder on the parent
 * handler's object, less a margin, and can keep its own height. Unless its position is frozen, it
 * also moves to the border's position, shifted by the anchor, and then commits.
 */
using UnityEngine;

public class SpriteSizeFitter : OrientationHandler {
    [SerializeField]
    private exSpriteBase m_Sprite = null;

    [SerializeField]
    private bool m_FreezeY = false;

    [SerializeField]
    private Vector2 margin = Vector2.zero;

    [SerializeField]
    private exPlane.Anchor anchor = default(exPlane.Anchor);

    [SerializeField]
    private bool m_FreezePosition = false;

    protected override void OnChangedOrientation(OrientationManager.Orientation o) {
        var spriteBorder = parentHandler.GetComponent<exSpriteBorder>();
        // Other exSpriteBase types skip the resize but are still positioned and committed.
        if (m_Sprite is exSprite) {
            var sprite = (exSprite)m_Sprite;
            sprite.width = spriteBorder.width - margin.x;
            if (!m_FreezeY) {
                sprite.height = spriteBorder.height - margin.y;
            }
        } else if (m_Sprite is exSpriteBorder) {
            var spriteBorderForSizing = (exSpriteBorder)m_Sprite;
            spriteBorderForSizing.width = spriteBorder.width - margin.x;
            if (!m_FreezeY) {
                spriteBorderForSizing.height = spriteBorder.height - margin.y;
            }
        }

        if (!m_FreezePosition) {
            // The size passed here includes the border's scale, while the resize above uses the
            // raw width and height.
            SetPosition(spriteBorder.transform.position, 
                        new Vector2(spriteBorder.width * spriteBorder.scale.x, spriteBorder.height * spriteBorder.scale.y));
        }


        m_Sprite.Commit();
    }

    private void SetPosition(Vector3 basePos, Vector2 size) {
        var tf = m_Sprite.transform;
        var pos = basePos;
        switch (anchor) {
        case exPlane.Anchor.BotCenter:
            // BotCenter moves down half the scaled height, so a 100-high border at scale 2 drops
            // 100 units. Every other anchor uses the border's position as it is.
            pos.y -= size.y * 0.5f;
            break;
        default:
            break;
        }
        // The sprite keeps its own z.
        pos.z = tf.position.z;
        tf.position = pos;
    }
}
