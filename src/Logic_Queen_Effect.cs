/*
 * Queen-specific effect logic. Init starts an idle effect session and makes its instance follow
 * the queen's transform, and disabling the component ends that session. UniqueEffects lists the
 * three queen effect keys. QueenDeadState also ends IdleEffect directly.
 */
using System.Collections.Generic;

public class Logic_Queen_Effect : Logic_Character_Effect
{
    #region Queries

    public EffectSession IdleEffect { get; private set; }
    public Queen Owner { get { return (Queen)base.Owner; } }

    #endregion Queries

    #region Commands

    public override void Init(CharacterParameter parameter)
    {
        base.Init(parameter);

        IdleEffect = new EffectSession(this, Parameter.Queen_Idle);

        if (IdleEffect != null && IdleEffect.Begin())
        {
            // The spawned instance's Chaser component is used without a null check, so it must be
            // present; retargeting it to the owner's cached transform keeps the idle effect on the
            // queen as she moves.
            IdleEffect.EffectInstance.GetComponent<Chaser>().ChangeTarget(Owner.CacheTrans);
        }
    }


    #endregion Commands

    #region Unity

    void OnDisable()
    {
        if (IdleEffect != null)
        {
            IdleEffect.End();
        }
    }

    #endregion Unity

    #region Implementations

    protected override IEnumerable<string> UniqueEffects
    {
        get
        {
            yield return Parameter.Queen_Idle;
            yield return Parameter.Queen_SpreadPoison;
            yield return Parameter.Queen_Summon;
        }
    }

    #endregion Implementations
}
