/*
 * Picks a mini dryard's action each turn from the living friendly non-reserve characters that no
 * monster has eaten, sorted by distance. With none, the turn is skipped. Otherwise the turn
 * counters advance, the first turn in flower form uses pollen, a FlowerPercent roll can switch to
 * flower form, and a weighted draw picks attack, guard or pollen. An attack hits the nearest
 * character from range or in a straight line, or moves one path step toward it.
 */
using UnityEngine;
using System.Linq;

public class MiniDryardAI : MonoBehaviour, ICharacterAI
{
    MiniDryard _owner;
    UnityRandomLottery lottery = new UnityRandomLottery();

    /// <summary>
    /// The owner's range attack radius, used both to choose the range attack and to draw the gizmo.
    /// </summary>
    float NEAR_RANGE
    {
        get
        {
            return _owner.RangeAttackRadius();
        }
    }

    public void Play()
    {
        var sortkedPlayers = StageObjectUtils.Friends(StageObjectManager.I.NonReserveCharacters)
            .Alive()
            .Where(player => !player.Status.IsEatenByMonster)
            .Select(player => new
            {
                player,
                distance = (player.CacheTrans.position - _owner.CacheTrans.position).magnitude
            })
            .OrderBy(a => a.distance)
            .Select(a => a.player)
            .ToArray();

        // SkipState sends an empty state operation and a FinishTurnOperation together.
        if (!sortkedPlayers.Any())
        {
            SkipState();
            return;
        }
        
        var nearestTarget = sortkedPlayers.First();
        var furthestTarget = sortkedPlayers.Last();

        // Counts only turns that have at least one target, since the empty case has already
        // returned.
        _owner.TurnCount++;

        if (_owner.IsFlower)
        {
            _owner.FlowerTurnCount++;

            // Only the call that brings the counter to 1 uses pollen; later flower turns fall
            // through to the rolls below.
            if (_owner.FlowerTurnCount == 1)
            {
                _owner.Operator.ExecuteOperations(new CharacterStateOperation
                {
                    State = Logic_Character_State.STATE.DRYARD_POLLEN
                });
                return;
            }
        }

        if (lottery.TrueOrNot(_owner.FlowerPercent()))
        {
            _owner.Operator.ExecuteOperations(new CharacterStateOperation
            {
                State = Logic_Character_State.STATE.DRYARD_FLOWER
            });
            return;
        }

        // Indexes 0, 1 and 2 map to attack, guard and pollen, weighted by AttackPercent().
        switch (lottery.ChooseIndex(_owner.AttackPercent()))
        {
            // attack
            case 0:
                {
                    var path = StageObjectUtils.FindPath(_owner, nearestTarget);
                    PlayAtatck(path, nearestTarget);
                    break;
                }
            // guard
            case 1:
                _owner.Operator.ExecuteOperations(new CharacterStateOperation
                {
                    State = Logic_Character_State.STATE.DRYARD_GUARD
                });
                break;
            // cure
            case 2:
                _owner.Operator.ExecuteOperations(new CharacterStateOperation
                {
                    State = Logic_Character_State.STATE.DRYARD_POLLEN
                });
                break;
        }
    }

    protected void Awake()
    {
        _owner = this.GetComponent<MiniDryard>(true);
    }

    void SkipState() {
        _owner.Operator.ExecuteOperations(new CharacterStateOperation(), new FinishTurnOperation());
    }

    void PlayAtatck(Vector3[] path, CharacterBase nearesttarget)
    {
        // 80 percent of the time an attack is made; otherwise the dryard moves.
        if (lottery.TrueOrNot(80))
        {
            // A distance equal to NEAR_RANGE still counts as near.
            if ((nearesttarget.CacheTrans.position - _owner.CacheTrans.position).magnitude <= NEAR_RANGE)
            {
                _owner.Operator.ExecuteOperations(new DryardRangeAttackOperation
                {
                    AttackTarget = nearesttarget
                });
            }
            else
            {
                _owner.Operator.ExecuteOperations(new DryardStraightAttackOperation
                {
                    AttackTarget = nearesttarget
                });
            }
        }
        else
        {
            // path[1] is the path's second point, so FindPath must return at least two points
            // here.
            _owner.Operator.ExecuteOperations(new DryardMoveOperation
            {
                TargetPoint = path[1]
            });
        }             
    }

    void PlayRecall()
    {
        var seed = _owner.GetRandomSeed();
        var random = new System.Random(seed);
        // Seeds System.Random from GetRandomSeed and passes 7 minus the GetSlime() count as the
        // last argument; with 3 slimes present that is 4.
        var positions = AIUtil.GridPointsSpherePlacableRandTake(Singleton<Stage>.I, 1f, 1.5f, 1f, random, 7 - _owner.GetSlime().Length);
        _owner.Operator.ExecuteOperations(new DryardRecallOperation
        {
            RecallPos = positions
        });
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        // A Y scale of 0 flattens the sphere into a circle on the owner's horizontal plane.
        Gizmos.matrix = Matrix4x4.TRS(_owner.CacheTrans.position, _owner.CacheTrans.rotation, new Vector3(1f, 0f, 1f));
        Gizmos.DrawWireSphere(Vector3.zero, NEAR_RANGE);
    }
}
