/*
 * Fills a category list cell from an ElementCategoryModel. The name goes to the label. The icon is
 * hidden and then shown once its texture downloads. The label is re-anchored depending on whether
 * the image path contains "empty". LoadIcon wraps the shared HTTPRequest2 image loader and hands
 * only the texture to its callback.
 */
using UnityEngine;
using System;
using SmoothMoves;

public class ListItemElementCategory : MonoBehaviour
{
	[SerializeField] private EX2D_Button m_Button;
	[SerializeField] private exSprite m_Icon;
	[SerializeField] private TextMesh m_CategoryNameLabel;
	
	private ElementCategoryModel m_CacheModel;
	
	public void SetOnPressDelegate(OnButtonPressedDelegate proc)
	{
		m_Button.SetOnPressedDelegate(proc);
	}
	
	public void SetModelData(ElementCategoryModel model)
	{
		// The model is stored before the null check, so CacheModel returns null after a null call
		// while the label and icon keep whatever they showed before.
		m_CacheModel = model;
		if (model == null) {
			return;
		}
		
		if (m_CategoryNameLabel != null)
		{
			m_CategoryNameLabel.text = m_CacheModel.name;
		}
		
		if (m_Icon != null)
		{
			// Stays hidden until a download succeeds; a null texture leaves it hidden.
			m_Icon.gameObject.SetActive(false);
			LoadIcon(m_CacheModel.img, m_CacheModel.imgVer, (tex) =>{
				if (tex != null)
				{
					m_Icon.gameObject.SetActive(true);
					m_Icon.renderer.material.SetTexture("_MainTex", tex);
					// Sizes the sprite to the downloaded texture's pixel width and height before
					// committing.
					m_Icon.customSize = true;
					m_Icon.width = tex.width;
					m_Icon.height = tex.height;
					m_Icon.Commit();
				}
			});
			
			
			float magicHeightNumber = 0;
			
				magicHeightNumber = -10f;
			
			// Paths containing "empty" centre the label at x 0; all others anchor it left at x
			// -50.
			if(m_CacheModel.img.Contains("empty"))
			{
				m_CategoryNameLabel.anchor = TextAnchor.MiddleCenter;
				m_CategoryNameLabel.transform.localPosition = new Vector3 (0, magicHeightNumber, -1);
			}
			else
			{
				m_CategoryNameLabel.anchor = TextAnchor.MiddleLeft;
				m_CategoryNameLabel.transform.localPosition = new Vector3 (-50, magicHeightNumber, -1);
			}
			
		}
	}
	
	public void LoadIcon(string path, int version, Action<Texture2D> onComplete)
	{
		Singleton<HTTPRequest2>.I.LoadImage(path, version,
				delegate(Texture2D image, string image_path) {
					if (onComplete != null)
					{
						onComplete(image);
					}
				}
				, 
				delegate(WWW www) {
					// Failures are only logged and onComplete is not called, so the icon stays
					// hidden.
					Debug.Log("LoadImage() encountered error : " + www.error);
				}
				,
				0,
				false);
	}
	
	public ElementCategoryModel CacheModel
	{
		get { return m_CacheModel; }
	}
}
