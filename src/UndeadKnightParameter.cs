/*
 * Undead knight tuning: living and dead HP, a variation number, and the turns needed to revive.
 */
using UnityEngine;

public class UndeadKnightParameter : MonsterParameter
{
	/* 不死骸の生態時のHP */
	public int NormalHP;
	/* 不死骸の頭部へのダメージ量の計算に使う死んでいる状態のHP */
	public int DeadHP;
	
	public int variationNo = 1; 

	/* 仮死状態から復活するために必要なターン数 */
	public int ReqRecoverTurnNum = 2;
}
