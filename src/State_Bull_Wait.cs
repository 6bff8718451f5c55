/*
 * Bull idle state. Awake preloads the three idle effects and the run effect. While the state is
 * active the body is frozen, and each Update may start the run effect from the animation phase.
 * Exit ends the idle effect and unfreezes the body.
 */
using UnityEngine;

public class State_Bull_Wait : State<CharacterBase>
{
	public new Bull Owner
	{
		get { return (Bull)base.Owner; }
	}

	void Awake()
	{
		var e = Singleton<EffectManager>.I;
		e.LoadEffect(e.EffectParam.Bull_Idle1);
		e.LoadEffect(e.EffectParam.Bull_Idle2);
		e.LoadEffect(e.EffectParam.Bull_Idle3);
		e.LoadEffect(e.EffectParam.Bull_Idle_Run);
	}

	public override void OnEnter()
	{
		Owner.FreezeRigidbody();
	}

	void Update()
	{
		UpdateEffect();
		CreateRunSmoke();
	}

	public override void OnExit()
	{
		Owner.Effect.EndIdleEffect();
		Owner.UnfreezeRigidbody();
	}

	void CreateRunSmoke()
	{
		var state = Owner.Animation.AnimatorStateInfo;
		// The fractional part of the normalized time gives the loop phase: 2.65 gives 0.65.
		var runPhase = state.normalizedTime % 1;
		// Crossing 0.6 starts the run effect only while none exists. Once CurrentIdleRunEffect is
		// set, this branch no longer calls IdleRunEffect.
		if(runPhase >= 0.6f && Owner.Effect.CurrentIdleRunEffect == null){
			Owner.Effect.IdleRunEffect();
		}else if(runPhase >= 0.99f){
		}
	}

	void UpdateEffect()
	{
	}
}
