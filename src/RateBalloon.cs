/*
 * Shows one text string on a serialized sprite font and commits it immediately.
 */
using UnityEngine;

public class RateBalloon : MonoBehaviour
{
    [SerializeField]
    exSpriteFont m_TextPer = null;

	public void SetText(string text)
    {
        m_TextPer.text = text;
        m_TextPer.Commit();
    }
}
