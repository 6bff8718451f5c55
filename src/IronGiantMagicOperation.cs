/*
 * Carries the magic settings built by the AI. Execute copies every field onto the owner's
 * IronGiantMagicState and then switches to the magic state, which reads them in OnEnter.
 */
using System;
using UnityEngine;

public class IronGiantMagicOperation : Operation
{
	public Vector3 TargetPoint;
	public int AttackPower;
	public int ElementAttackPower;
	public float Range;
	public AttackAttributes Element;
	public REDUCED_PARAM_TYPE ReduceType;
	public float ReduceRate;
	public int ReduceTurn;
	/// <summary>
	/// A percentage added per charge; IronGiantMagicState.DealDamage divides it by 100.
	/// </summary>
	public float ChargeRate;

	public override void Execute(Operator opr)
	{
		var owner = (opr as CharacterOperator).Owner;
		var state = owner.ComponentCache.GetComponent<IronGiantMagicState>();
		state.Target = TargetPoint;
		state.AttackPower = AttackPower;
		state.ElementAttackPower = ElementAttackPower;
		state.Range = Range;
		state.Element = Element;
		state.ReduceType = ReduceType;
		state.ReduceRate = ReduceRate;
		state.ReduceTurn = ReduceTurn;
		state.ChargeRate = ChargeRate;
		owner.State.Change(Logic_Character_State.STATE.IRON_GIANT_MAGIC);
	}
}
