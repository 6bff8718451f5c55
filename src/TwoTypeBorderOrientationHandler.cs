/*
 * Resizes an exSpriteBorder to the size chosen by the two-type size handler and commits the
 * change.
 */
using UnityEngine;

public class TwoTypeBorderOrientationHandler : TwoTypeSizeAndPositionOrientationHandler {
    [SerializeField]
    private exSpriteBorder m_Border = null;

    protected override void SetSize(Vector2 size) {
        m_Border.width = size.x;
        m_Border.height = size.y;
        m_Border.Commit();
    }
}
