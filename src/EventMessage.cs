/*
 * Displays a banner sprite from a ButtonBanner. SetData treats scale 0 as 1 and passes the texture
 * path on. Paths containing "Resources/" load synchronously from Resources, others through
 * HTTPRequest2, and both place the sprite at the banner offset and scale.
 */
using System;
using UnityEngine;

public class EventMessage : MonoBehaviour
    
{

	#region properties

	public exSprite SpriteObj
    {
        get
        {
            return m_Sprite;
        }
    }
	#endregion

	#region Serialize

	[SerializeField]
	private ButtonBanner m_Banner;
	
	[SerializeField]
	private exSprite m_Sprite;

	#endregion

    public void SetData(ButtonBanner data)
	{
		m_Banner = data;
		float scale = data.sc;
		
		if (scale == 0) scale = 1;
		
		SetTextureData(m_Banner.texPath, m_Banner.texVer, scale);
	}

	#region Texture

	public void SetTextureData(string path, int ver, float scale = 1)
	{
		// Hidden until a texture loads, so an empty path or failed load shows nothing.
		m_Sprite.gameObject.SetActive(false);

		if (string.IsNullOrEmpty(path)) return;

		if (path.Contains("Resources/"))
		{
			// For example, "Resources/Banner/a" is loaded as "Banner/a".
			Texture2D texture = Resources.Load(path.Replace("Resources/", string.Empty), typeof(Texture2D)) as Texture2D;
			if (texture != null)
			{
				m_Sprite.gameObject.SetActive(true);
				
				// Reads m_Banner, so a banner must be set through SetData or serialized before
				// this runs.
				m_Sprite.transform.localPosition = m_Banner.ofs;
				m_Sprite.transform.localScale = new Vector3(scale, scale, 1);
				
				SetTextureToMySprite(texture);
			}
		}
		else
		{
			Singleton<HTTPRequest2>.I.LoadImage(path, ver,
				(texture, image_path) =>
				{
					if (texture != null)
					{
						m_Sprite.gameObject.SetActive(true);
						
						m_Sprite.transform.localPosition = m_Banner.ofs;
						m_Sprite.transform.localScale = new Vector3(scale, scale, 1);
						
						SetTextureToMySprite(texture);
					}
				}, null
			);
		}
	}

	private void SetTextureToMySprite(Texture2D texture)
	{
		m_Sprite.renderer.material.mainTexture = texture;
		m_Sprite.width = texture.width;
		m_Sprite.height = texture.height;
		m_Sprite.color = Color.white;
		m_Sprite.Commit();
	}
	
	#endregion
}
