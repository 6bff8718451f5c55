/*
 * Emote packet for the coop manager. The message-number constructor stamps EMOTION, the current
 * turn and Time.frameCount in sf; the empty constructor sets none of these.
 */
using UnityEngine;

public class Coop_Model_PlayerEmote : Coop_Model_OperationPacket
{
    public int send_frame {
		get { return this.sf; }
		set { this.sf = value; }
	}
	public int sf;
		
	public int messageNo {
		get { return this.mn; }
		set { this.mn = value; }
	}
	public int mn;
	
	public Coop_Model_PlayerEmote()
	{
	}

	public Coop_Model_PlayerEmote(int messageNo)
	{
		c = (int)PACKET_TYPE.EMOTION;
		id = (int)Coop_Model_Base.DEST_OBJECT_ID.COOP_MANAGER_ID;
		turn_no = BattleManager.I.TurnNo;
		this.messageNo = messageNo;

		this.send_frame = Time.frameCount;
	}
}
