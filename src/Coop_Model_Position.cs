/*
 * Snapshots a Transform's world position and rotation for the given destination object, tagged
 * CHARACTER_POSITION and stamped with Time.frameCount in sf. The empty constructor leaves all of
 * these unset.
 */
using UnityEngine;

public class Coop_Model_Position : Coop_Model_Base
{
    public int send_frame {
		get { return this.sf; }
		set { this.sf = value; }
	}
	public int sf;
		
	public Vector3 position
	{
		get { return pos; }
		set { pos = value; }
	}
	public Vector3 pos;

	public Quaternion rotation
	{
		get { return ro; }
		set { ro = value; }
	}
	public Quaternion ro;

	public Coop_Model_Position()
	{
	}

	public Coop_Model_Position(int dest_id, Transform trans)
	{
		this.dest_object_id = dest_id;
		this.packet_type = PACKET_TYPE.CHARACTER_POSITION;

		this.position = trans.position;
		this.rotation = trans.rotation;

		this.send_frame = Time.frameCount;
	}
}
