/*
 * Draws a single-colour full-screen overlay with immediate-mode GUI. On each OnGUI pass it
 * rebuilds a 1×1 texture from TexColor, with the alpha replaced by Alpha. IsDraw switches drawing
 * on and off.
 */
using UnityEngine;

public class PlaneFilter : MonoBehaviour
{
    private Texture2D m_Tex = null;
    private Rect m_Rect = new Rect();
    private Color m_Color;
    private float m_Alpha = 1.0f;

    private bool m_IsDraw = true;
    public bool IsDraw
    {
        set { m_IsDraw = value; }
        get { return m_IsDraw;  }
    }

    public float Alpha
    {
        set { m_Alpha = value; }
        get { return m_Alpha; }
    }

    public Color TexColor
    {
        set { m_Color = value; }
        get { return m_Color; }
    }

    private void Awake()
    {
        m_Tex = new Texture2D(1,1);
        // The rect is taken once from the screen size at Awake, so later resolution changes are
        // not picked up.
        m_Rect.Set( 0, 0, Screen.width, Screen.height);

        m_Color.r = 0f;
        m_Color.g = 0f;
        m_Color.b = 0f;
        m_Color.a = m_Alpha;
    }

    private void OnApplicationQuit()
    {
        Destroy(m_Tex);
    }

    private void OnGUI()
    {
        if (IsDraw)
        {
            // Alpha overrides whatever alpha TexColor carried, so setting TexColor alone never
            // changes transparency.
            m_Color.a = m_Alpha;
            m_Tex.SetPixel(0, 0, m_Color);
            m_Tex.Apply();
            GUI.DrawTexture(m_Rect, m_Tex);
        }
    }
}
