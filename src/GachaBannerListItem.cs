/*
 * Sets up one banner entry in a list and loads its banner picture over HTTP. SetBannerData sets
 * the press handler, height and collider size, and hides the sprite. LoadBanner then requests the
 * texture, and the sprite only reappears when a non-null texture arrives. The sprite is then sized
 * to that texture, and the locator is moved down to match.
 */
using UnityEngine;

[System.Serializable]
public class URLSet
{
    public string Page;
    public string Bg;
    public System.Collections.Generic.List<string> Panels;
}

public class GachaBannerListItem : MonoBehaviour
{
	[SerializeField] Transform m_Locator;
	[SerializeField] exSprite m_BannerSprite;
	[SerializeField] EX2D_Button m_BannerButton;
	[SerializeField] BoxCollider m_Collider;
	[SerializeField] FixedListItemContainer m_FixContainer;

	public void SetBannerData(int height, Vector3 collSize, System.Action<EX2D_Button> onPressedAction) {
		m_BannerButton.SetOnPressedDelegate (delegate(EX2D_Button btn) {
			onPressedAction(btn);
		});
		m_BannerSprite.gameObject.SetActive (false);
		m_FixContainer.SetSize (m_FixContainer.width, height);
		m_Collider.size = collSize;
	}

	public void LoadBanner(string path, int ver) {
		LoadBannerImage (path, ver, delegate() {
            m_BannerSprite.gameObject.SetActive(true);
        }, delegate() {
        });
	}

	void LoadBannerImage(string path, int ver, System.Action onPreComplete, System.Action onComplete) {
		// With a null or empty path no request is made, so the sprite stays hidden.
		if (string.IsNullOrEmpty (path) == false) {
			Singleton<HTTPRequest2>.I.LoadImage (path, ver,
                (Texture2D texture, string imagePath) =>
			{
				if (texture != null) {
					onPreComplete();
					// The material is copied so the new texture does not reach other sprites that
					// share the same material.
					Material material = new Material(m_BannerSprite.renderer.sharedMaterial);
					material.mainTexture = texture;
					m_BannerSprite.renderer.material = material;
					m_BannerSprite.width = texture.width;
					m_BannerSprite.height = texture.height;
					m_BannerSprite.Commit ();
					var lLocalPos = m_Locator.localPosition;
					// The locator drops by two thirds of the texture height; for example, a
					// 300-pixel-high texture puts it at y = -200.
					lLocalPos.y = texture.height/3f*2f*(-1f);
					m_Locator.localPosition = lLocalPos;
					onComplete();
				}
			});
		}
	}
}
