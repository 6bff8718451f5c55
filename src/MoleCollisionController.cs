/*
 * Sets how a diving Mole can be hit. At turn start, player change and sling-skill start, it
 * inspects the current player. A player in a skill state makes the mole fully untouchable, a
 * non-hammer weapon disables only body hits, and a hammer gets the operation without an explicit
 * state. At every turn end, it issues the change-collision operation without a state.
 */
using UnityEngine;
using System;

public class MoleCollisionController : MonoBehaviour, IGlobalPlayerChangeHandler, IGlobalTurnEndHandler, IGlobalTurnStartHandler, IGlobalSlingSkillHandler
{
    Mole _owner;

    public Mole Owner
    {
        get { return _owner; }
    }

    public void OnGlobalTurnStart()
    {
        SetCollisionState();
    }

    public void OnGlobalPlayerChange()
    {
        SetCollisionState();
    }

    public void OnGlobalTurnEnd()
    {
        // This runs whether or not the mole is diving, and no collision state is assigned.
        _owner.Operator.ExecuteOperations(new MoleChangeCollisionOperation());
    }

    public void OnGlobalSlingSkillStart()
    {
        SetCollisionState();
    }

    void SetCollisionState()
    {
        // A surfaced mole is left unchanged here. A missing current player also leaves it
        // unchanged.
        if (_owner.Dive)
        {
            Player don = Singleton<BattleManager>.I.CurrentPlayer;
            if (don == null) { return; }
            if (don.State.IsSkillState)
            {
                _owner.Operator.ExecuteOperations(
                    new MoleChangeCollisionOperation()
                    { _collisionState = Mole.COLLISION_STATE.DISABLE_SLINGSKILL }
                );

            }
            else
            {
                if (don.WeaponControl.Type != WeaponParameter.TYPE.HAMMER)
                {
                    _owner.Operator.ExecuteOperations(
                        new MoleChangeCollisionOperation()
                        { _collisionState = Mole.COLLISION_STATE.DISABLE_ATTACK }
                    );
                }
                else
                {
                    _owner.Operator.ExecuteOperations(new MoleChangeCollisionOperation());
                }

            }
        }
    }

    void Awake()
    {
        // Only the same GameObject is searched, so the Mole must be on it.
        _owner = GetComponent<Mole>();
    }
}
