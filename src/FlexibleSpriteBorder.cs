using UnityEngine;

public class FlexibleSpriteBorder : MonoBehaviour
{
	public GUIAnchor leftAnchor;
	public GUIAnchor rightAnchor;
	public float RelativeWidth = 1f;
	
	private exSpriteBorder _border;
	
	public void Resize()
	{
		// World distance between the anchors, scaled, then divided by the lossy x scale to give a
		// local width. For example, 4 units × 0.5 / 0.5 scale gives 4.
		_border.width = (rightAnchor.transform.position.x - leftAnchor.transform.position.x) * RelativeWidth / transform.lossyScale.x;
		_border.Commit();
	}
	
	void Awake()
	{
		_border = GetComponent<exSpriteBorder>();
	}
	
	void Update()
	{
		Resize();
	}
}
