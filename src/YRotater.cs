using UnityEngine;


public class YRotater : MonoBehaviour
{
	public float x_rot;
	public float y_rot;
	public float z_rot;
	/// <summary>
	/// The default is 720 degrees per second, which is two full turns each second.
	/// </summary>
	public float rot_velocity = 360.0f * 2.0f;	//	rot / sec

	// Use this for initialization
	void Start()
	{
		x_rot = this.transform.eulerAngles.x;
		y_rot = this.transform.eulerAngles.y;
		z_rot = this.transform.eulerAngles.z;
	}
	
	// Update is called once per frame
	void Update()
	{
		this.transform.localRotation = Quaternion.Euler( x_rot, y_rot, z_rot );
		// Each frame applies the previous angle, then advances it for the next frame.
		y_rot += ( rot_velocity * Time.deltaTime );
	}
}
