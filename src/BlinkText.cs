using UnityEngine;

/// <summary>
/// A text that fades back and forth between two colours; the current time may start negative to
/// delay it behind its neighbours.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class BlinkText : MonoBehaviour
{
	public Color from = Color.white;
	public Color to = Color.white;

	[SerializeField]
	private float m_Period = 1.0f;

	private float m_Current;
	private bool m_Blinking;

	public void SetCurrent(float current, bool apply)
	{
		m_Current = current;
		if (apply)
			Apply();
	}

	public void StartBlink()
	{
		m_Blinking = true;
	}

	void Update()
	{
		if (!m_Blinking)
			return;
		m_Current += Time.deltaTime;
		Apply();
	}

	/// <summary>
	/// Holds the from colour until the time reaches zero, then goes to and back once a period.
	/// </summary>
	private void Apply()
	{
		float t = m_Current <= 0f ? 0f : Mathf.PingPong(m_Current * 2f / m_Period, 1f);
		GetComponent<TextMesh>().color = Color.Lerp(from, to, t);
	}
}
