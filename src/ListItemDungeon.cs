/*
 * Sets up a dungeon row in one of two looks. The plain frame shows the name over one background
 * chosen by index. The banner frame shows a downloaded texture, and its button is sized to that
 * texture. Whichever button is visible gets the callback target, alias and id, so the handler can
 * tell rows apart.
 */
using UnityEngine;

public class ListItemDungeon : MonoBehaviour
{
	[SerializeField]
	private TextMeshHelper m_TextDungeonName;

	[SerializeField]
	private exSprite m_FrameNormal;

	[SerializeField]
	private GameObject m_FrameBanner;

	[SerializeField]
	private exSprite m_FrameDummy;

	[SerializeField]
	private EX2D_Button m_ButtonNormal;

	[SerializeField]
	private EX2D_Button m_ButtonBanner;

	[SerializeField]
	private exSpriteBorder[] m_BgNormals;

	/// <summary>
	/// Shows only the background whose index equals bgNum. A value outside the array hides them
	/// all, and null entries are skipped.
	/// </summary>
	public void Setup(string dungeonName, GameObject callbackTarget, string buttonName, int callbackId, int bgNum)
	{
		this.m_FrameNormal.gameObject.SetActive(true);
		this.m_FrameBanner.gameObject.SetActive(false);
		this.m_FrameDummy.gameObject.SetActive(false);
		this.m_TextDungeonName.SetText(dungeonName);
		this.m_ButtonNormal.CallBackClass = callbackTarget;
		this.m_ButtonNormal.AliasName = buttonName;
		this.m_ButtonNormal.id = callbackId;
		for (int i = 0; i < this.m_BgNormals.Length; i++)
		{
			if (this.m_BgNormals[i] != null)
			{
				this.m_BgNormals[i].gameObject.SetActive(bgNum == i);
			}
		}
	}

	/// <summary>
	/// Shows the plain frame with background 1 while the texture loads, then switches the row to
	/// the banner overload when the load finishes.
	/// </summary>
	public void Setup(string dungeonName, string texturePath, GameObject callbackTarget, string buttonName, int callbackId)
	{
		this.Setup(dungeonName, callbackTarget, buttonName, callbackId, 1);
		Singleton<HTTPRequest2>.I.LoadImage(texturePath, delegate(Texture2D result, string image_path)
		{
			this.Setup(dungeonName, result, callbackTarget, buttonName, callbackId);
		}, null, 0f, false);
	}

	/// <summary>
	/// The texture is clamped so its edges do not wrap. The button's normal scale becomes the
	/// texture's pixel size, for example 512 by 128, with z kept from the banner frame. Its pressed
	/// scale is left as it was.
	/// </summary>
	public void Setup(string dungeonName, Texture2D texture, GameObject callbackTarget, string buttonName, int callbackId)
	{
		this.m_FrameNormal.gameObject.SetActive(false);
		this.m_FrameBanner.gameObject.SetActive(true);
		this.m_FrameDummy.gameObject.SetActive(false);
		this.m_TextDungeonName.SetText(dungeonName);
		this.m_FrameBanner.renderer.material.mainTexture = texture;
		this.m_FrameBanner.renderer.material.mainTexture.wrapMode = TextureWrapMode.Clamp;
		this.m_ButtonBanner.SetScaleSetting(new Vector3((float)texture.width, (float)texture.height, this.m_FrameBanner.transform.localScale.z), this.m_ButtonBanner.PressedScale);
		this.m_ButtonBanner.CallBackClass = callbackTarget;
		this.m_ButtonBanner.AliasName = buttonName;
		this.m_ButtonBanner.id = callbackId;
	}
}
