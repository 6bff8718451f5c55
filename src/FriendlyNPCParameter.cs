/*
 * Parameters for friendly army units, whose AI mode is read from the last digit of variationNo.
 */
using UnityEngine;

/* 味方軍勢 */
public class FriendlyNPCParameter : EnemyParameter
{
	//移動速度使用上昇時のデメリット効果
    public int moveSpeedBuffValue = 0;

	public enum AI
	{
		Attack,				/* 攻撃 */
		FollowPlayer_NoAttack,	/* プレイヤーに着いてくるが攻撃はしない */
		NoMove,					/* 何もしない（NPC） */
		FollowPlayer_Attack,	/* プレイヤーに着いてきて攻撃する */
	}


	public int variationNo = 1;
	public AI GetAI ()
	{
		// Example: 23 gives digit 3, FollowPlayer_Attack; 25 gives 5, which is above 3, so Attack.
		int type = variationNo % 10;
		if ((int)AI.FollowPlayer_Attack < type) {
			return AI.Attack;
		} else {
			return (AI)type;
		}
	}

}
