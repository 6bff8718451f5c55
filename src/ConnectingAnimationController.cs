using UnityEngine;

/// <summary>
/// The "connecting" indicator shown while a request is on its way; its background mask collider
/// can swallow touches meanwhile.
/// </summary>
public class ConnectingAnimationController : MonoBehaviour
{
	[SerializeField]
	private GameObject m_Indicator;
	[SerializeField]
	private BoxCollider m_BgMaskCollider;

	/// <summary>
	/// The indicator is drawn by the given camera, so it takes that camera's layer.
	/// </summary>
	public void Play(Camera camera)
	{
		gameObject.SetActive(true);
		m_Indicator.SetActive(true);
		if (camera != null)
			m_Indicator.layer = camera.gameObject.layer;
	}

	public void Stop()
	{
		m_Indicator.SetActive(false);
	}

	public void EnableBgMaskCollider(bool enable, LayerMaskDef layer)
	{
		m_BgMaskCollider.enabled = enable;
		m_BgMaskCollider.gameObject.layer = (int)layer;
	}
}
