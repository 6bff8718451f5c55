/*
 * Runs one turn of a friendly NPC that follows players. If the NPC itself is eaten, it ends the
 * turn at once. Otherwise it aims at the nearest alive, non-reserve, uneaten player and slings
 * itself along the first leg of the path to them.
 */
using System;
using System.Linq;
using UnityEngine;

public class FriendlyNPCAI_FollowPlayer : FriendlyNPCAI
{
	private FriendlyHumanNPC _owner;

	public override void Play()
	{
		if (_owner.Status.IsEatenByMonster)
		{
			_owner.Operator.ExecuteOperations(new Operation[]
			{
				new CharacterStateOperation(),
				new FinishTurnOperation(),
			});
			return;
		}

		// プレイヤーが生きているか、誰も食べられていないときにプレイヤーを狙う。
		Player[] targets = StageObjectUtils.Alive(StageObjectManager.I.NonReservePlayers)
			.Where(player => !player.Status.IsEatenByMonster)
			.Select(player => new
			{
				player,
				distance = (player.CacheTrans.position - _owner.CacheTrans.position).magnitude,
			})
			.OrderBy(a => a.distance)
			.Select(a => a.player)
			.ToArray();

		// No valid player, so it just resets state and finishes the turn.
		if (!targets.Any())
		{
			_owner.Operator.ExecuteOperations(new Operation[]
			{
				new CharacterStateOperation(),
				new FinishTurnOperation(),
			});
			return;
		}

		// 一番近い対象を狙う。
		Player target = targets.First();
		_owner.Operator.ExecuteOperations(new CharacterStateOperation
		{
			State = Logic_Character_State.STATE.ATTACK_HOLD
		});

		var path = StageObjectUtils.FindPath(_owner, target);
		var direction = Quaternion.AngleAxis(UnityEngine.Random.Range(-15f, 15f), Vector3.up)
			* (path[1] - path[0]).normalized;
		direction.y = 0f;
		var distance = Vector3.Distance(path[1], path[0]);
		// Shot power scales with the first leg's length. A 10-unit leg gives 0.38, while legs up
		// to about 5.26 units give 0.2 or less and end the turn without moving.
		var power = distance * 0.038f;

		if (power <= 0.2f)
		{
			_owner.Operator.ExecuteOperations(new Operation[]
			{
				new CharacterStateOperation(),
				new FinishTurnOperation(),
			});
			return;
		}

		_owner.Sling.ShootAutomatically(direction, power, 0.3f);
	}

	private void Awake()
	{
		_owner = GetComponent<FriendlyHumanNPC>();
	}
}
