/*
 * Spawns and orients the MiniDragon's visual effects, each chosen by a Parameter key. Init must
 * run first: it builds four long-lived effect sessions, picks the breath-wait effect by colour
 * variant and starts the idle effect following the owner. Breath methods spawn an effect at a
 * point and turn it toward a direction, while the dark breath sends a ball to a target and reports
 * the arrival through a callback. Disabling the component ends the idle session.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Logic_MiniDragon_Effect : Logic_Character_Effect
{
	public MiniDragon Owner {
		get { return (MiniDragon)base.Owner; }
	}

	public EffectSession IdleEffect { get; private set; }
	public EffectSession ChargeTrailEffect { get; private set; }
	public EffectSession BreathWaitEffect { get; private set; }
	public EffectSession TailAttackTrailEffect { get; private set; }

	protected override IEnumerable<string> UniqueEffects {
		get {
			yield return Parameter.MiniDragon_Idle;
			yield return Parameter.MiniDragon_Charge;
			yield return Parameter.MiniDragon_ChargeTrail;
			yield return Parameter.MiniDragon_Breath;
			yield return Parameter.MiniDragon_BreathWait;
			yield return Parameter.MiniDragon_TailAttackTrail;
			yield return Parameter.MiniDragon_Damage;
			yield return Parameter.MiniDragon_Die;
		}
	}

	/// <summary>
	/// Reads the owner's Leg transform on every access, so the value follows the leg as it moves.
	/// </summary>
	protected override Vector3 DefaultEffectPosition {
		get { return Owner.Leg.position; }
	}

	public override void Init(CharacterParameter parameter)
	{

		base.Init(parameter);
		IdleEffect = new EffectSession(this, Parameter.MiniDragon_Idle);
		ChargeTrailEffect = new EffectSession(this, Parameter.MiniDragon_ChargeTrail);
		BreathWaitEffect = new EffectSession(this, GetBreathWait(parameter.CharaType));
		TailAttackTrailEffect = new EffectSession(this, Parameter.MiniDragon_TailAttackTrail);

		// Only the idle session is begun here; its Chaser is retargeted to the owner's transform
		// so the effect stays with the dragon.
		IdleEffect.Begin();
		var chaser = IdleEffect.EffectInstance.GetComponent<Chaser>();
		chaser.ChangeTarget(Owner.CacheTrans);
	}

	/// <summary>
	/// Maps a colour type to its breath-wait key, with each normal and KING type sharing a key; any
	/// other type, such as YELLOW, gets the plain MiniDragon_BreathWait.
	/// </summary>
	private string GetBreathWait(CHARA_TYPE char_type)
	{
		switch (char_type)
		{
			case CHARA_TYPE.MINI_DRAGON_BLUE:
			case CHARA_TYPE.KING_MINI_DRAGON_BLUE:
				return Parameter.MiniDragon_BreathWait_Blue;
			case CHARA_TYPE.MINI_DRAGON_DARK:
			case CHARA_TYPE.KING_MINI_DRAGON_DARK:
				return Parameter.MiniDragon_BreathWait_Dark;
			case CHARA_TYPE.MINI_DRAGON_GREEN:
			case CHARA_TYPE.KING_MINI_DRAGON_GREEN:
			case CHARA_TYPE.MINI_DRAGON_GREEN_EVENT:
			case CHARA_TYPE.KING_MINI_DRAGON_GREEN_EVENT:
				return Parameter.MiniDragon_BreathWait_Green;
			case CHARA_TYPE.MINI_DRAGON_WHITE:
			case CHARA_TYPE.KING_MINI_DRAGON_WHITE:
				return Parameter.MiniDragon_BreathWait_White;
			case CHARA_TYPE.MINI_DRAGON_FREEZE:
			case CHARA_TYPE.KING_MINI_DRAGON_FREEZE:
				return Parameter.MiniDragon_BreathWait_Freeze;
			default:
				return Parameter.MiniDragon_BreathWait;

		}
	}

	public void BreathEffect(Vector3 position, Vector3 direction)
	{
		var effect = ActivateEffect(Parameter.MiniDragon_Breath, position, true);
		SetEffectRotaion(effect, direction);
	}

	public void BreathBlueEffect(Vector3 position, Vector3 direction)
	{
		var effect = ActivateEffect(Parameter.MiniDragon_Breath_Blue, position, true);
		SetEffectRotaion(effect, direction);
	}

	/// <summary>
	/// Spawns the Dark_Loop effect, turns it, then moves it onto the target; callback receives the
	/// target only when that move completes.
	/// </summary>
	public void BreathDarkEffect(Vector3 position, Vector3 direction, CharacterBase target, System.Action<CharacterBase> callback)
	{
		var effect = ActivateEffect(Parameter.MiniDragon_Breath_Dark_Loop, position, false);
		SetEffectRotaion(effect, direction);
		MoveByGravityBall(effect, direction, target, callback);
	}

	public void BreathGreenEffect(Vector3 position)
	{
		var effect = ActivateEffect(Parameter.MiniDragon_Breath_Green, position, true);
	}

	public void BreathWhiteEffect(Vector3 position)
	{
		var effect = ActivateEffect(Parameter.MiniDragon_Breath_White, position, true);
	}

	/// <summary>
	/// With autoRotate false the effect's forward axis faces direction directly, without the -90
	/// degree yaw that SetEffectRotaion adds.
	/// </summary>
	public void BreathFreezeEffect(Vector3 position, Vector3 direction, bool autoRotate = true)
	{
		var effect = ActivateEffect(Parameter.MiniDragon_Breath_Freeze, position, true);
		if (autoRotate)
		{
			SetEffectRotaion(effect, direction);
		}
		else
		{
			effect.transform.rotation = Quaternion.LookRotation(direction);
		}
	}

	private void MoveByGravityBall(EffectBase effectBase, Vector3 direction, CharacterBase target, System.Action<CharacterBase> callback)
	{
		// The destination is fixed when this hash is built: the target's position raised by the y
		// of GetMaxBounds(), reached in 1 second, so later target movement is not followed. On
		// completion the disappearance is shown and then the ball is hidden.
		var moveParams = iTween.Hash("position", target.CacheTrans.position + new Vector3(0, target.GetMaxBounds().y, 0),
									 "time", 1f, "oncomplete",(System.Action) (() =>
									 {
										 DisappearanceGravityBall(target, direction, callback);
										 effectBase.gameObject.SetActive(false);
									 }));
		iTween.MoveTo(effectBase.gameObject, moveParams);
	}

	private void DisappearanceGravityBall(CharacterBase target, Vector3 direction, System.Action<CharacterBase> callback)
	{
		// Recomputed at completion, so if the target moved during the flight this point can differ
		// from where the ball stopped.
		Vector3 pos = target.CacheTrans.position + new Vector3(0, target.GetMaxBounds().y, 0);
		var effect = ActivateEffect(Parameter.MiniDragon_Breath_Dark_Disappearance, pos, true);
		SetEffectRotaion(effect, direction);
		ActivateEffect(Parameter.Player_Sucked_Moji, target.CacheTrans.position, true);
		if (callback != null)
		{
			callback(target);
		}
	}

	private void SetEffectRotaion(EffectBase effect, Vector3 direction)
	{
		// Looks along direction, then yaws -90 degrees about world Y, so the effect's local X axis
		// points along direction; for example, direction (0,0,1) gives a -90 yaw and a forward of
		// (-1,0,0).
		effect.transform.rotation = Quaternion.Euler(0, -90, 0) * Quaternion.LookRotation(direction);
	}

	public void DamageEffect()
	{
		ActivateEffectOneShot(Parameter.MiniDragon_Damage);
	}

	public void ChargeEffect(Vector3 position)
	{
		ActivateEffectOneShot(Parameter.MiniDragon_Charge, position);
	}

	public void DieEffect()
	{
		// Placed at the owner's transform position rather than at the Leg.
		ActivateEffect(Parameter.MiniDragon_Die, Owner.CacheTrans.position, true);
	}

    private void OnDisable()
    {
        // Still null if the component is disabled before Init has created the session.
        if (IdleEffect != null)
        {
            IdleEffect.End();
        }
    }
}
