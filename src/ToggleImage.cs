using UnityEngine;

/// <summary>
/// Shows one of several images, chosen by index; the others are hidden.
/// </summary>
public class ToggleImage : MonoBehaviour
{
	[SerializeField]
	private exSprite[] m_Images = new exSprite[0];

	/// <summary>
	/// Colour the shown image is drawn with; set it before SetIndex.
	/// </summary>
	[HideInInspector]
	public Color m_InitColor = Color.white;

	private int m_Index = -1;

	public int Index
	{
		get { return m_Index; }
	}

	/// <summary>
	/// An index outside the list hides every image.
	/// </summary>
	public void SetIndex(int index)
	{
		m_Index = index;
		for (int i = 0; i < m_Images.Length; i++) {
			if (m_Images[i] == null)
				continue;
			m_Images[i].gameObject.SetActive(i == index);
			if (i == index)
				m_Images[i].color = m_InitColor;
		}
	}
}
