using UnityEngine;
using System;

[Serializable]
public class Coop_Model_Base
{

	public enum DEST_OBJECT_ID
	{
		ERROR_ID = -1,

		COOP_MANAGER_ID = 1000,

		GIMMICK_START_ID = 2000
	}
	
	public enum CLIENT_TYPE
	{
		NONE = 0,
		ANDROID = 1,
		IOS = 2
	}
	
	public string f;
	
	public string from_user_id { 
		get { return this.f; } 
		set { this.f = value; } 
	}
	
	public string t;
	
	public string to_user_id { 
		get { return this.t; } 
		set { this.t = value; } 
	}
	
	//
	// Packet Info
	//
	public int c;
	
	public PACKET_TYPE packet_type { 
		get { return (PACKET_TYPE)this.c; } 
		set { this.c = (int)value; } 
	}
	
	public int s;
	
	public int sequence_no { 
		get { return this.s; } 
		set { this.s = value; } 
	}
	
	public int id = -1;
	
	public int dest_object_id { 
		get { return this.id; } 
		set { this.id = value; } 
	}
	
	public string rpc;
	
	public bool r;
	
	public bool IsResent { 
		get { return this.r; } 
		set { this.r = value; } 
	}

	public int tn = -1;

	
	public int turn_no { 
		get { return this.tn; } 
		set { this.tn = value; } 
	}
	
	public float lt;
	
	public float lastTime { 
		get { return this.lt; } 
		set { this.lt = value; } 
	}
	
	public int ct;

	public static int GetClientType()
	{
		#if UNITY_IPHONE
		return (int)CLIENT_TYPE.IOS;
		#elif UNITY_ANDROID
		return (int)CLIENT_TYPE.ANDROID;
		#else
		return (int)CLIENT_TYPE.NONE;
		#endif
	}
	
	public string apv;
	
	public int u;
	
	public int uniqueId { 
		get { return this.u; } 
		set { this.u = value; } 
	}

	public override string ToString()
	{
		return string.Format("Packet#{0}({1}) from user `{2}' to object `{3}' of user `{4}'",
		                     this.sequence_no,
		                     this.packet_type,
		                     this.from_user_id,
		                     this.dest_object_id,
		                     this.to_user_id
		                     );
	}

    /// <summary>
    /// 自分自身を、シリアライズ
    /// </summary>
	public string Serialize(Type type)
	{
		return JSONSerializer.Serialize(this, type);
	}
	
	public string Serialize<T>()
		where T : Coop_Model_Base
	{
		return Serialize(typeof(T));
	}
}
