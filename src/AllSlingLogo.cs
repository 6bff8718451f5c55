using UnityEngine;
using System.Collections;

public class AllSlingLogo : MonoBehaviour
{
	private Camera _overlayCamera;
	private Transform _transform;
	private GUIEmissionFader _emissionFader;
	private GUIColorFader _colorFader;
	
	public void Show()
	{
		gameObject.SetActive(true);
		// Resets the 5x scale that a previous Hide left behind.
		_transform.localScale = Vector3.one;
		// Copies the GUI camera first, then overrides clear flags, mask and depth. Only the
		// CutInOverlay layer is drawn, after cameras of lower depth.
		_overlayCamera.CopyFrom(Singleton<GUIManager>.I.GUICamera);
		_overlayCamera.clearFlags = CameraClearFlags.Depth;
		_overlayCamera.cullingMask = 1 << Layers.GetLayer("CutInOverlay");
		_overlayCamera.depth = 20f;
		_overlayCamera.enabled = true;
		_emissionFader.Emission = 1f;
		_emissionFader.Fade(1f, 0f, .5f, .2f, iTween.EaseType.linear);
		_colorFader.Color = Color.white;
	}
	
	public void Hide()
	{
		_transform.localScale = Vector3.one;
		iTween.ValueTo(gameObject,
			new Hashtable {
				{"name", "hide_title"},
				{"from", 0f},
				{"to", 1f},
				{"time", .4f},
				{"easetype", iTween.EaseType.easeOutQuad},
				{"onupdate", "HidingUpdate"},
				{"oncomplete", "HidingCompleted"},
			});
	}
	
	void Awake()
	{
		_overlayCamera = UnityUtils.FindGameObject("Camera/CutInOverlayCamera", true).camera;
		_transform = transform;
		_emissionFader = GetComponent<GUIEmissionFader>();
		_colorFader = GetComponent<GUIColorFader>();
	}
	
	void HidingUpdate(float t)
	{
		// Over 0.4 s the title grows to 5x on x and y while its alpha falls to 0.
		_transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(5f, 5f, 1f), t);
		_colorFader.Color = Color.Lerp(Color.white, new Color(1f, 1f, 1f, 0f), t);
	}
	
	void HidingCompleted()
	{
		// The overlay camera is turned off together with the title it draws.
		_overlayCamera.enabled = false;
		iTween.StopByName(gameObject, "hide_title");
		gameObject.SetActive(false);
	}
}
