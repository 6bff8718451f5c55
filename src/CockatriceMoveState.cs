/*
 * Charge state used by CockatriceMoveState. It plays the Charge animation, sets the move speed
 * before the base charge logic runs, and turns its attack hook into a peck or kick operation on
 * the target.
 */
using UnityEngine;

public class CockatriceMoveState : ChargeStateBase
{
	/// <summary>
	/// Stays PECK unless CockatriceMoveOperation sets another value.
	/// </summary>
	int _attackType = Cockatrice.ATTACK_TYPE.PECK;
	
	protected override void Attack (CharacterBase target)
	{
		Owner.Operator.ExecuteOperations(_CreateAttackOperation(target));
	}

	public override void OnEnter ()
	{
		Owner.Animation.Play("Charge");
		
		// Set before base.OnEnter so the base charge uses this speed.
		MoveSpeed = 20f;
		
		base.OnEnter ();
	}

	public override void OnExit ()
	{
		base.OnExit ();
	}
	
	#region 
	public new Cockatrice Owner
	{
		get { return (Cockatrice)base.Owner; }
	}
	
	public int AttackType
	{
		get { return _attackType; }
		set { _attackType = value; }
	}
	#endregion


    private Operation _CreateAttackOperation(CharacterBase attackTarget)
    {
        switch(_attackType)
        {
            case Cockatrice.ATTACK_TYPE.PECK:
                // その後攻撃
                return new CockatricePeckOperation() {
                    AttackTarget = attackTarget,
                };
            case Cockatrice.ATTACK_TYPE.KICK:
                // その後攻撃
                return new CockatriceKickOperation()
                {
                    AttackTarget = attackTarget,
                };
            // Any other type, including ATTACK_TYPE.TAIL, falls back to a peck.
            default:
                return new CockatricePeckOperation()
                {
                    AttackTarget = attackTarget,
                };
        }
    }
}
