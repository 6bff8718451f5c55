/*
 * Chooses what the crab does on its turn. With no opponent it returns to the default state and
 * ends the turn. Otherwise it finds a path to the nearest opponent and charges toward the path's
 * second point. The owner is cached in Awake, which must run before Play.
 */
using UnityEngine;

public class CrabAI : MonoBehaviour, ICharacterAI
{
    private Monster _owner;

    public void Play()
    {
        CharacterBase target = StageObjectUtils.NearestOpponent(_owner);
        if( target == null )
        {
            _owner.Operator.ExecuteOperations(
                new CharacterStateOperation(),
                new FinishTurnOperation()
            );
            return;
        }

        Vector3[] path = StageObjectUtils.FindPath(_owner, target);
        _owner.Operator.ExecuteOperations(
            new CrabChargeOperation()
            {
                TargetPoint = path[1]
            });
    }


    #region Component

    private void Awake()
    {
        _owner = UnityUtils.GetComponent<Monster>(this, true);
    }

    #endregion Component
}
