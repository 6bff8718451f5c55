/*
 * Runs one turn for a friendly human NPC. The turn ends at once when the NPC is eaten by a monster
 * or has no opponent left. Otherwise the NPC holds an attack pose and fires its sling along the
 * first step of the path to the nearest opponent, turned by a random angle.
 */
using System;
using UnityEngine;


public class FriendlyNPCAI_Normal : FriendlyNPCAI
{
	//プレイヤー
	private FriendlyHumanNPC _owner;
	
	public FriendlyNPCAI_Normal()
	{
	}
	
	public override void Play()
	{
		//吸収されている時はターンを終了する
		if (_owner.Status.IsEatenByMonster)
		{
			_owner.Operator.ExecuteOperations(
				new CharacterStateOperation(),
				new FinishTurnOperation());
			return;
		}
		
		//対象となるオペレータを取得する
		CharacterBase target = StageObjectUtils.NearestOpponent(_owner);
		
		//敵が居なくなっていたら終了する
		if (target == null)
		{
			_owner.Operator.ExecuteOperations(
				new CharacterStateOperation(),
				new FinishTurnOperation());
			return;
		}

		//攻撃の状態にする
		_owner.Operator.ExecuteOperations(
			new CharacterStateOperation()
			{
				State = Logic_Character_State.STATE.ATTACK_HOLD
			});

		//プレイヤーからターゲットへのパスの先端を取得する
		Vector3[] path = StageObjectUtils.FindPath(_owner, target);

		//先端へのベクトルから射撃方向を作る
		Vector3 direction = Quaternion.AngleAxis(UnityEngine.Random.Range(-15f, 15f), Vector3.up) * (path[1] - path[0]).normalized;
		//縦方向には射撃しない
		direction.y = 0;

		//スリングで射撃する
		_owner.Sling.ShootAutomatically(direction, 1f, 0.3f);
	}


	#region MonoBehaviour functions

	
	private void Awake()
	{
		_owner = GetComponent<FriendlyHumanNPC>();
	}

	
	#endregion
}
