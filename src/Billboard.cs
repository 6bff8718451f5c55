/*
 * Turns this object to face the same way as a camera, once at Start or every frame when IsAlways
 * is set, and falls back to the main camera if none is assigned.
 */
using UnityEngine;

	public class Billboard : MonoBehaviour
{
	[SerializeField] private Camera m_Camera;

	public bool IsAlways = false;

	public Camera TargetCamera
	{
		get{ return this.m_Camera; }
		set{ this.m_Camera = value; }
	}
	

	void Start()
	{
		if ( this.m_Camera == null )
		{
			if ( Camera.mainCamera != null )
            {
                this.m_Camera = Camera.mainCamera;
            }
		}
		SetRotateToCamera();
	}

	// Update is called once per frame
	void Update()
	{
		if ( IsAlways )
		{
			SetRotateToCamera();
		}
	}

	public void SetRotateToCamera()
	{
		if ( this.m_Camera == null )
		{
			return;
		}

		// Aligns to the camera's forward and up directions, not toward the camera's position.
		this.transform.LookAt(this.transform.position + this.m_Camera.transform.rotation * Vector3.forward, this.m_Camera.transform.rotation * Vector3.up);
	}
}
