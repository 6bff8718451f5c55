/*
 * Mini dragon attack shapes as fixed values: the breath spans 60 degrees out to range 6, and the
 * tail 75 degrees out to range 4.
 */
using UnityEngine;

public class MiniDragonParameter : MonsterParameter
{
	/* 吐く息 */
	public float BreathAttackCentralAngle{
		get{ return 60.0f;}
	}
	public float BreathAttackRange{
		get{ return 6.0f;}
	}
	
	/* 尻尾攻撃 */
	public float TailAttackCentralAngle{
		get{ return 75.0f;}
	}
	public float TailAttackRange{
		get{ return 4.0f;}
	}
}
