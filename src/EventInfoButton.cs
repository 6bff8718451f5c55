/*
 * Shows an event button image loaded over HTTP, with a placeholder label and background until a
 * texture arrives. Awake fills unassigned button and collider references from this object, and
 * SetEnableButton switches both together, so disabling also turns off the collider.
 */
using System;
using UnityEngine;

public class EventInfoButton : MonoBehaviour 
{
    [SerializeField]
    private EX2D_Button m_Button;
    public Collider BtnCollider { get { return m_Collider; } }

    [SerializeField]
    private Collider m_Collider;
    [SerializeField]
    private exSprite m_Sprite;
    [SerializeField]
    private TextMesh m_NothingLabel;
    [SerializeField]
    private exSpriteBorder m_NothingBg;

    void Awake()
    {
        if (m_Button == null) m_Button = GetComponent<EX2D_Button>();
        if (m_Collider == null) m_Collider = collider;
    }

    public void SetEnableButton(bool enable)
    {
        m_Button.ButtonEnable = enable;
        m_Collider.enabled = enable;
    }

    public void SetPressedDelegate(Action onPress)
    {
        // 버튼 누를떄
        m_Button.SetOnPressedDelegate((btn) =>
        {
            onPress();
        });        
    }

    public void SetTextureData(string path, int texVer)
    {
        // Reset to the placeholder first, so an empty path or a load with no texture leaves it
        // showing.
        m_Sprite.gameObject.SetActive(false);
        m_NothingLabel.gameObject.SetActive(true);
        m_NothingBg.gameObject.SetActive(true);

        if (string.IsNullOrEmpty(path)) return;

		bool checkEnabled =  m_Button.ButtonEnable;
		
		Singleton<HTTPRequest2>.I.LoadImage(
			path, texVer,
			(texture, image_path) => {
				if (texture != null) {
					m_Sprite.gameObject.SetActive(true);
					
					m_Sprite.renderer.material.mainTexture = texture;
					// The sprite takes the texture's pixel size.
					m_Sprite.width = texture.width;
					m_Sprite.height = texture.height;
					m_Sprite.color = Color.white;
					m_Sprite.Commit();
			        
					m_NothingLabel.gameObject.SetActive(false);
	        		m_NothingBg.gameObject.SetActive(false);
				}  
			}, null
			);
    }
}
