using UnityEngine;

/// <summary>
/// A ring that fills clockwise with the ratio given (0 empty, 1 full), drawn by its material's
/// cutoff.
/// </summary>
public class CircularIndicator : MonoBehaviour
{
	[SerializeField]
	private Renderer m_Ring;

	public void SetRatio(float ratio)
	{
		m_Ring.material.SetFloat("_Cutoff", 1.0f - Mathf.Clamp01(ratio));
	}
}
