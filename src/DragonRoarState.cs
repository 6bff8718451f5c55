/*
 * Runs the dragon's roar attack. OnEnter sets the RoarAttack flag, and 0.6 s later plays the roar
 * sound and effects and hits every Friends character inside a sphere around the dragon's projected
 * position with damage, knockback and a stun. After another 1.5 s it clears the flag, and Finish
 * ends the turn and returns to WAIT. OnExit resets the rigidbody and the camera dolly.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// ドラゴンの咆哮状態
/// </summary>
public class DragonRoarState : State<CharacterBase>
{
	public int RandomSeed;

	/// <summary>
	/// オーナー
	/// </summary>
	public Dragon Owner { get { return (Dragon)base.Owner; } }


	public override void OnEnter()
	{
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("RoarAttack"), true);

		UnityUtils.InvokeAfterSeconds(this, 0.6f,()=>
		{
			var offset = Vector3Utils.ProjectOnPlane(Owner.CacheTrans.position, Vector3.up);
			// Radius from GetParameter(23, 10).
			var radius = Owner.GetParameter(23, 10);
			Singleton<Sounds>.I.PlaySE(Owner.SEParam.GetClip(Owner.SEParam.Roar));
			Owner.EffectPlayer.PlayEffectOneShot("ROAR_CHASE", Vector3.zero, Owner.Nose);
			Owner.EffectPlayer.PlayEffectOneShot("SHOCKWAVE", offset);
			// Targets are gathered once, at the 0.6 s mark; characters that enter the sphere later
			// are not hit.
			var targets = StageObjectUtils.Friends(StageObjectUtils.StageObjectsIntersectsWith(new Sphere(offset, radius)).OfType<CharacterBase>());
			foreach (var target in targets)
			{
				var attrInfo = new AttackInfo { Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(4) };
				var elemAttackInfo = new AttackInfo { Attack = Owner.GetElementAttackPower(4) };

				Owner.PlayAttrEffect(new[] { attrInfo, elemAttackInfo }, target);

				// Knockback at speed 1.5 for 1 s; unlike the bomb and meteor attacks, neither
				// AttackInfo here sets Attributes.
				var op = Owner.CreateDamageOperation(target, attrInfo, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER, knockBackSpeed: 1.5f, knockBackDuration: 1f, sub_attack_info: new[] { elemAttackInfo });
				// The stun turn count comes from GetParameter(24, 2); both operations reach the
				// target together in one ExecuteOperations call.
				var op2 = new ToBeStunStatusOperation() { turn_count = Owner.GetParameter(24, 2) };

				target.Operator.ExecuteOperations(op, op2);
			}

			UnityUtils.InvokeAfterSeconds(this, 1.5f, () =>
			{
				Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("RoarAttack"), false);
				// Finish runs about 2.1 s after entry (0.6 + 1.5).
				Finish();
			});
		});
	}

	public override void OnExit()
	{
		// 動きをリセットする
		Owner.StopRigidbody();
		Owner.FreezeRigidbody();
		Owner.CameraController.StopDolly();
	}


	/// <summary>
	/// 終了
	/// </summary>
	private void Finish()
	{
		// ターンを終了する
		Owner.Operator.ExecuteOperations(new FinishTurnOperation());
		Owner.State.Change(Logic_Character_State.STATE.WAIT);
	}
}
