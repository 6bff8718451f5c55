/*
 * Shows a turn count with a label to its left and shifts both as the digit count grows. EmitTurn
 * plays a burst effect: a second copy of the font is detached, grows and fades out over 1.5
 * seconds, then is hidden and reattached.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class YourLimitTurn : MonoBehaviour {
	[SerializeField] protected exSpriteFont m_TurnCountFont;
	[SerializeField] private exSpriteFont m_TurnCountFontAlpha;

	[SerializeField] private exSpriteBorder m_BgBorder;
	[SerializeField] private Transform m_LimitSpriteTrans;
	[SerializeField] private Transform m_TurnSpriteTrans;

	private readonly float m_LimitOfsBaseX = -60.0f;
	private readonly float m_LimitOfsInterbalX = -50.0f;

	#region MonoBehaviour
	void Awake() 
	{
		if ( m_TurnCountFontAlpha != null )
		{
			// Gives the copy an additive shader so its fading glow adds to whatever is behind it;
			// if the shader is not found, the default material stays.
			Shader shader = Shader.Find( "Mobile/Particles/Additive" );
			if ( shader != null )
			{
				m_TurnCountFontAlpha.renderer.material.shader = shader;
			}
		}
	}
	#endregion

	public void SetText( string text )
	{
		if ( m_TurnCountFont == null )
		{
			return;
		}

		m_TurnCountFont.text = text;
		m_TurnCountFont.Commit();

		// The copy stays hidden until EmitTurn shows it again.
		m_TurnCountFontAlpha.gameObject.SetActive( false );

		this.UpdateSprites();
	}
	

	protected virtual void UpdateSprites()
	{
		if ( m_TurnCountFont == null )
		{
			return;
		}

		if ( m_TurnSpriteTrans == null )
		{
			return;
		}

		if ( m_LimitSpriteTrans == null )
		{
			return;
		}

		int charPos = 0;

		if ( !string.IsNullOrEmpty( m_TurnCountFont.text ) )
		{
			charPos = m_TurnCountFont.text.Length - 1;
		}

		Vector3 pos = m_TurnSpriteTrans.localPosition;
		// With the text "12", charPos is 1: the label goes to x = -60 + 1 × -50 = -110 and the
		// number to x = -25 × 2 = -50. Empty text uses charPos 0.
		pos.x = m_LimitOfsBaseX + charPos * m_LimitOfsInterbalX;
        m_LimitSpriteTrans.localPosition = pos;

		m_TurnCountFont.transform.localPosition = new Vector3(-25.0f * ( charPos + 1 ), 0.0f, -2.0f);
	}

    public IEnumerator EmitTurn()
    {
        Color toColor = Color.white;
		m_TurnCountFontAlpha.gameObject.SetActive( true );
		m_TurnCountFontAlpha.transform.localPosition = m_TurnCountFont.transform.localPosition + Vector3.forward * -1.0f;
		m_TurnCountFontAlpha.transform.localScale = m_TurnCountFont.transform.localScale;

        m_TurnCountFontAlpha.text = m_TurnCountFont.text;
        m_TurnCountFontAlpha.topColor = toColor;
        m_TurnCountFontAlpha.botColor = toColor;
        m_TurnCountFontAlpha.Commit();

        // Detaching lets the copy's scale and color animate apart from the parent.
        m_TurnCountFontAlpha.transform.parent = null;

        // Stops earlier tweens on this object so a new burst doesn't overlap an old one.
        iTween.Stop( this.gameObject );

        yield return null;
        // As the value v goes from 0 to 1, scale = 1.5 + v - 0.25 × length and alpha = 1 - v; for
        // two characters the copy grows from 1.0 to 2.0 while it fades out.
        iTween.ValueTo( this.gameObject, iTween.Hash( "from", 0.0f, "to", 1.0f, "time", 1.5f, "easetype", iTween.EaseType.easeOutCubic,
                             "onupdate", new System.Action<float>( ( float value ) => { m_TurnCountFontAlpha.transform.localScale = Vector3.one * (1.5f + value - 0.25f * m_TurnCountFontAlpha.text.Length); toColor.a = 1.0f - value; m_TurnCountFontAlpha.topColor = toColor; m_TurnCountFontAlpha.botColor = toColor; m_TurnCountFontAlpha.Commit(); } ),
                             "oncomplete", new System.Action( () => { m_TurnCountFontAlpha.gameObject.SetActive( false ); m_TurnCountFontAlpha.transform.parent = m_TurnCountFont.transform.parent; } ) ) );
    }

	#region MonoBehaviour

	void OnDrawGizmos() 
	{
		
	}
	#endregion
}
