using UnityEngine;

/// <summary>
/// A full-screen mask that fades in (covers the screen) or out (reveals it).
/// </summary>
public class MaskControll : MonoBehaviour
{
	[SerializeField]
	private ToggleColorTweener m_Tweener;

	public void FadeIn()
	{
		gameObject.SetActive(true);
		m_Tweener.PlayTween("Show");
	}

	public void FadeOut()
	{
		m_Tweener.PlayTween("Hide", obj => gameObject.SetActive(false));
	}
}
