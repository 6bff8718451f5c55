/*
 * Adapts the shared jump-attack state to the frog. The base class drives the jump and calls these
 * hooks, which turn the frog toward its target, start and stop its jump-attack animation, and play
 * the landing effects and sound. The body stays frozen from entry until exit.
 */
using UnityEngine;

/// <summary>
/// カエルのジャンプ攻撃
/// </summary>
public class FrogJumpAttackState : State_Character_JumpAttack
{

    public Frog Owner { get { return (Frog)base.Owner; } }

    protected override int AttackNumber { get { return Frog.ATTACK_NUMBERS.JUMP_ATTACK; } }

    protected override float SecondJumpMinRange { get { return 5f; } }

    protected override void OnRotate()
    {
        Owner.Animation.RotateToward(Target.CacheTrans.position);
    }

    protected override void OnJump(int nth)
    {
        Owner.Animation.BeginJumpAttack();
    }

    protected override void OnDrop(int nth)
    {
        Owner.Animation.EndJumpAttack();

        // ドロップ時エフェクト
        Singleton<EffectManager>.I.CreateEffect(Owner.Effect.Parameter.Frog_Drop, Owner.CacheTrans.position);
        Singleton<EffectManager>.I.CreateEffect(Owner.Effect.Parameter.Frog_Jump_Moji, Owner.CacheTrans.position);
        Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_AttackHummer);
    }

    public override void OnEnter()
    {
        // Frozen before base.OnEnter runs, so the base jump logic starts with the body already
        // locked.
        Owner.FreezeRigidbody();
        base.OnEnter();
    }

    public override void OnExit()
    {
        Owner.UnfreezeRigidbody();
        base.OnExit();
    }

    void Update()
    {
    }
}
