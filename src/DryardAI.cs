/*
 * Picks one action for the Dryard each turn and sends it as an operation through the owner's
 * Operator. Play collects the living characters returned by Friends that are not eaten, sorted by
 * distance. It ends the turn if there are none. Otherwise fixed turn rules come first: the first
 * flowered turn uses pollen and the second turn overall recalls. Then come a flower lottery and a
 * recall lottery, and last a weighted pick among attack, guard and pollen.
 */
using System.Linq;
using UnityEngine;

public class DryardAI : MonoBehaviour, ICharacterAI
{
    /// <summary>
    /// Distance that decides between range and straight attack; OnDrawGizmos draws it as a disc.
    /// </summary>
    const float NEAR_RANGE = 7f;
    UnityRandomLottery lottery = new UnityRandomLottery();
    Dryard _owner;

    public void Play()
    {
        // Candidates are ordered by distance from the owner, nearest first. For example, distances
        // 9, 3 and 5 become 3, 5, 9, so the nearest target is the one at 3.
        CharacterBase[] targets = StageObjectUtils.Alive(StageObjectUtils.Friends(StageObjectManager.I.NonReserveCharacters)).
            Where(player => !player.Status.IsEatenByMonster).
                Select(player => new {
						player,
                        distance = (player.CacheTrans.position - _owner.CacheTrans.position).magnitude
                    }).OrderBy(a => a.distance).Select(a => a.player).ToArray();
        // With no candidates the turn is ended at once through SkipState.
        if(!targets.Any())
        {
            SkipState();
            return;
        }

		CharacterBase nearesttarget = targets.First();
		CharacterBase fartarget = targets.Last();

        // TurnCount is raised before the checks, so the first Play sees 1 and the second sees 2.
        _owner.TurnCount += 1;

        if (_owner.IsFlower)
        {
            _owner.FlowerTurnCount += 1;
            // FlowerTurnCount only grows while IsFlower is set. Only its first step forces pollen;
            // later flowered turns fall through to the normal rules.
            if (_owner.FlowerTurnCount == 1)
            {
                _owner.Operator.ExecuteOperations(
                    new CharacterStateOperation { State = Logic_Character_State.STATE.DRYARD_POLLEN }
                );
                return;
            }
        }
        // The second turn always recalls unless the flowered-pollen branch already returned.
        if (_owner.TurnCount == 2)
        {
            PlayRecall();
            return;
        }
        // The flower and recall lotteries are drawn in this order and independently. The attack
        // choice is reached only when both fail.
        if (lottery.TrueOrNot(_owner.FlowerPercent()))
        {
            _owner.Operator.ExecuteOperations(
                new CharacterStateOperation { State = Logic_Character_State.STATE.DRYARD_FLOWER }
            );
            return;
        }
        if (lottery.TrueOrNot(_owner.RecallPercent()))
        {
            PlayRecall();
            return;
        }

        // Index 0 attacks the nearest target, 1 guards and 2 uses pollen, weighted by
        // AttackPercent. Any other index sends no operation.
        switch (lottery.ChooseIndex(_owner.AttackPercent()))
        {
            case 0:
				PlayAtatck(StageObjectUtils.FindPath(_owner, nearesttarget), nearesttarget);
                break;
            case 1:
                _owner.Operator.ExecuteOperations(
                    new CharacterStateOperation { State = Logic_Character_State.STATE.DRYARD_GUARD });
                break;
            case 2:
                _owner.Operator.ExecuteOperations(
                    new CharacterStateOperation { State = Logic_Character_State.STATE.DRYARD_POLLEN }
                );
                break;
        }
    }

    void Awake()
    {
        // Every other method reads _owner, so this lookup must run before Play.
        _owner = this.GetComponent<Dryard>(true);
    }

    void SkipState()
    {
        // A default CharacterStateOperation followed by FinishTurnOperation ends the turn without
        // acting.
        _owner.Operator.ExecuteOperations(
            new CharacterStateOperation(),
            new FinishTurnOperation()
        );
    }

    void PlayAtatck(Vector3[] path, CharacterBase nearesttarget)
    {
        // When this lottery fails, the Dryard moves to the second point of the path instead of
        // attacking.
        if (lottery.TrueOrNot(80))
        {
			// At distance 5 the range attack is used; at 9, which is beyond NEAR_RANGE (7), the
			// straight attack is used.
			if ((nearesttarget.CacheTrans.position - _owner.CacheTrans.position).magnitude <= NEAR_RANGE)
			{
				_owner.Operator.ExecuteOperations(
					new DryardRangeAttackOperation { AttackTarget = nearesttarget }
				);
			}
			else
			{
				_owner.Operator.ExecuteOperations(
                	new DryardStraightAttackOperation { AttackTarget = nearesttarget }
            	);				
			}
            return;
        }
        _owner.Operator.ExecuteOperations(
            new DryardMoveOperation { TargetPoint = path[1] }
        );
    }

	void PlayRecall()
	{
		// The System.Random is seeded from the owner, so the same seed gives the same recall
		// positions. The last argument is 7 minus the current slime count; for example, 3 slimes
		// gives 4.
		int seedOfDryard = _owner.GetRandomSeed();
        System.Random rnd = new System.Random(seedOfDryard);
        var recallpos = AIUtil.GridPointsSpherePlacableRandTake(Stage.I, 1f, 1.5f, 1, rnd, 7 - _owner.GetSlime().Length);
		_owner.Operator.ExecuteOperations(
			new DryardRecallOperation { 
				RecallPos = recallpos
			}
		);
	}


	void OnDrawGizmos ()
	{
	    Gizmos.color = Color.yellow;
	    // Scaling Y to 0 flattens the wire sphere into a ground disc around the Dryard.
	    Gizmos.matrix = Matrix4x4.TRS (_owner.CacheTrans.position, _owner.CacheTrans.rotation, new Vector3 (1, 0, 1));
			Gizmos.DrawWireSphere (Vector3.zero, NEAR_RANGE);
	}
}
