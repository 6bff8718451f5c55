/*
 * Operations that drive the Mimic. Charge and attack first write their target into the matching
 * state component on the owner and then force the state change, so the target is in place before
 * the state runs. Close clears the attacked count and then closes the Mimic.
 */
using UnityEngine;

public class MimicChargeOperation : Operation
{
  public Vector3 TargetPoint;

  public override void Execute(Operator opr)
  {
    var owner = ((CharacterOperator)opr).Owner;
    var fsm = owner.GetComponent<MimicChargeState>();
    fsm.TargetPoint = TargetPoint;
    owner.State.Change(Logic_Character_State.STATE.CHARGE, true);
  }
}

public class MimicAttackOperation : Operation
{
  public CharacterBase AttackTarget;

  public override void Execute(Operator opr)
  {
    var owner = ((CharacterOperator)opr).Owner;
    var fsm = owner.GetComponent<MimicAttackState>();
    fsm.SetAttackTarget(AttackTarget);
    owner.State.Change(Logic_Character_State.STATE.ATTACK, true);
  }
}

public class MimicCloseOperation : Operation
{
  public override void Execute(Operator opr)
  {
    var owner = ((CharacterOperator)opr).Owner;
		var mimic = owner as Mimic;
		mimic.ClearAttackedCount();
    mimic.Close();
  }
}
