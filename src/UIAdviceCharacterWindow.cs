using UnityEngine;

/// <summary>
/// A guide character's face with a speech balloon, used by screens to tell why a list is empty
/// or what to do next.
/// </summary>
public class UIAdviceCharacterWindow : MonoBehaviour
{
	[SerializeField]
	private UICharaFace m_CharaFace;
	[SerializeField]
	private TextMesh m_Text;
	[SerializeField]
	private ToggleTransformTweener m_Tween;

	private UICharaFace.FACE_TYPE m_FaceType = UICharaFace.FACE_TYPE.BORIS_NORMAL;
	private bool m_IsShow;
	private bool m_Animate = true;

	public bool IsShow
	{
		get { return m_IsShow; }
	}

	public UICharaFace.FACE_TYPE FaceType
	{
		get { return m_FaceType; }
		set
		{
			m_FaceType = value;
			m_CharaFace.SetIcon(value);
		}
	}

	/// <summary>
	/// Hidden at once, with no text.
	/// </summary>
	public void Init()
	{
		m_IsShow = false;
		m_Text.text = string.Empty;
		m_Tween.Init();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// withAnimation tells whether the next Show pops the balloon in or sets it at once.
	/// </summary>
	public void SetText(string text, bool withAnimation = true)
	{
		m_Text.text = text;
		m_Animate = withAnimation;
	}

	public void Show()
	{
		m_IsShow = true;
		gameObject.SetActive(true);
		m_CharaFace.SetIcon(m_FaceType);
		if (m_Animate)
			m_Tween.PlayTween("Show");
		else
			m_Tween.Set("Show");
	}

	public void Hide()
	{
		m_IsShow = false;
		m_Tween.PlayTween("Hide", obj => gameObject.SetActive(false));
	}
}
