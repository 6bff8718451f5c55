/*
 * Runs a hostile human enemy's turn in the same way as the friendly NPC, without the
 * eaten-by-monster check. With no opponent the turn ends; otherwise the enemy holds an attack pose
 * and slings toward the first path step, jittered up to 15 degrees either way.
 */
using UnityEngine;

public class HumanAI : MonoBehaviour, ICharacterAI
{
	private HumanEnemy _owner;
	
	public void Play()
	{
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
		Vector3 direction = Quaternion.AngleAxis(Random.Range(-15f, 15f), Vector3.up) * (path[1] - path[0]).normalized;
		//縦方向には射撃しない
		direction.y = 0;

		//スリングで射撃する
		_owner.Sling.ShootAutomatically(direction, 1f, 0.3f);
	}

	private void Awake()
	{
		_owner = GetComponent<HumanEnemy>();
	}
}
