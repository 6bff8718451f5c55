/*
 * Swaps the texture of the exSprite on this object between a normal texture and an alternate one.
 * Change looks the sprite up on every call and does nothing if there is none. If the chosen
 * texture is null the sprite stays as it is, but the switch is still logged.
 */
using UnityEngine;

public class GachaIconSwitcher : MonoBehaviour {
	[SerializeField]
	private Texture2D m_normalTexture;
	[SerializeField]
	private Texture2D m_alterTexture;
	
	private exSprite m_targetSprite;
	
	public enum IconType {
		Normal,
		Alter
	};
	
	public Texture2D NormalTexture{
		get { return m_normalTexture; }
		set { m_normalTexture = value; }
	}
	public Texture2D AlterTexture{
		get { return m_alterTexture; }
		set { m_alterTexture = value; }
	}
	
	void Start () {
	
	}
	
	public void Change(IconType type){
		
		//サブスプライト獲得
		m_targetSprite = this.gameObject.GetComponent<exSprite>();
		if ( m_targetSprite == null ) {
			return;
		}
		
		switch(type){
		case IconType.Normal:
			if(m_normalTexture != null){
				// Reading renderer.material gives this renderer its own material instance, so the
				// swap does not reach other sprites.
				m_targetSprite.renderer.material.mainTexture = m_normalTexture;
				m_targetSprite.Commit ();
			}
			break;
		case IconType.Alter:
			if(m_alterTexture != null){
				m_targetSprite.renderer.material.mainTexture = m_alterTexture;
				m_targetSprite.Commit ();
			}
			break;
		}
		
		Debug.Log("[GachaIconSwitcher]switched to " + type);
	}
}
