/*
 * Gets the object's TextMesh, sets its color when one is present, and records when a color change
 * is marked complete, readable through IsComplete.
 */
using UnityEngine;

/// <summary>
/// オープニング用テキスト制御.
/// </summary>
public class Openingtext : MonoBehaviour
{
	TextMesh		m_TextMesh;
	bool m_IsComplete;


	void Awake()
	{
		m_TextMesh = GetComponent<TextMesh>();
	}

	void ChangeColor(Color col)
	{
		if(m_TextMesh != null) {
			m_TextMesh.color = col;
		}
	}

	void CompleteChangeColor()
	{
		m_IsComplete = true;
	}

	// 変化完了か？
	public bool IsComplete
	{
		get{
			return m_IsComplete;
		}
	}
}
