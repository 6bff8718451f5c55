using UnityEngine;

public class GUIAnchor : MonoBehaviour
{
	public AnchorSide Side = AnchorSide.Center;
	public Vector3 RelativeOffset;
	public Vector3 PixelOffset;
	
	private Camera _guiCamera;
	
	public void Reposition()
	{
		// The viewport anchor starts at the centre, and each switch moves one axis to an edge.
		Vector3 anchorPoint = new Vector3(.5f, .5f, 0f);
		Vector3 reverseRatio = Vector3.one;
		
		switch (Side) {
		case AnchorSide.TopLeft:
		case AnchorSide.Left:
		case AnchorSide.BottomLeft:
			anchorPoint.x = 0f;
			break;
		}
		
		switch (Side) {
		case AnchorSide.TopRight:
		case AnchorSide.Right:
		case AnchorSide.BottomRight:
			anchorPoint.x = 1f;
			// From the right or top edge both offsets are mirrored, so positive values always
			// point inward.
			reverseRatio.x = -1f;
			break;
		}
		
		switch (Side) {
		case AnchorSide.TopLeft:
		case AnchorSide.Top:
		case AnchorSide.TopRight:
			anchorPoint.y = 1f;
			reverseRatio.y = -1f;
			break;
		}
		
		switch (Side) {
		case AnchorSide.BottomLeft:
		case AnchorSide.BottomRight:
		case AnchorSide.Bottom:
			anchorPoint.y = 0f;
			break;
		}
		
		var relativeOffset = RelativeOffset;
		relativeOffset = Vector3.Scale(relativeOffset, reverseRatio);
		var pixelOffset = PixelOffset;
		pixelOffset = Vector3.Scale(pixelOffset, reverseRatio);
		// RelativeOffset is in viewport fractions. PixelOffset is added after conversion, in world
		// units. z is kept.
		var newPos = _guiCamera.ViewportToWorldPoint(anchorPoint + relativeOffset) + pixelOffset;
		transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);
	}
	
	void Awake()
	{
		_guiCamera = GameObject.Find("GUI").camera;
	}
	
	void Update()
	{
		Reposition();
	}
	
	void OnEnable()
	{
		// Also runs on enable so the object is placed before its first Update.
		Reposition();
	}
}
