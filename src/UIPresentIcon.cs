/*
 * Copies m_InitColor to the ToggleImage on the same object, then shows the image whose index is
 * the integer value of the given PresentIconType.
 */
using UnityEngine;

[RequireComponent(typeof(ToggleImage))]
public class UIPresentIcon : MonoBehaviour
{

	//	プレハブ初期化の色
	[HideInInspector]
	public Color m_InitColor = Color.white;


	public void SetType(PresentIconType type)
	{
		ToggleImage toggleImage = this.GetComponent<ToggleImage>();
		toggleImage.m_InitColor = m_InitColor;
		toggleImage.SetIndex((int)type);
	}

}
