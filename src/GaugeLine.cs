/*
 * A vertical line inside a gauge; its sprite color is set to the serialized color on Awake and can
 * be changed later.
 */
using UnityEngine;

/// <summary>
/// ゲージ内の縦線
/// </summary>
public class GaugeLine : MonoBehaviour
{
	[SerializeField]
	exSprite m_Sprite;

	[SerializeField]
	Color m_InitialColor;

	void Awake()
	{
		SetColor(m_InitialColor);
	}

	public void SetColor(Color color)
	{
		m_Sprite.color = color;
		m_Sprite.Commit();
	}

	public GameObject SpriteObj
	{
		get
		{
			return m_Sprite.gameObject;
		}
	}
}
