/*
 * Sets up the dragon's sound triggers in Awake. Each InvokeWhenever pairs a condition on the
 * animator's tagged state, normalized time, character state or height with a clip from SEParam.
 * Roar plays for FIRST_ROAR, for ROAR past 20% and for DAMAGE_ROAR; Move plays for the landing and
 * flying flaps; Land plays at a height of 0.1 or less; Breath plays for METEOR past 20%. The
 * checks on _owner.Animation and _owner.State stop a condition from reading a component that Unity
 * reports as missing.
 */
using UnityEngine;


/// <summary>
/// ドラゴンのサウンドプレイヤー
/// </summary>
public class DragonSoundPlayer : MonoBehaviour
{

	private Dragon _owner;

	private void Awake()
	{
		_owner = UnityUtils.GetComponent<Dragon>(this, true);

		UnityUtils.InvokeWhenever(
			this,
			() => _owner.Animation && _owner.Animation.AnimatorStateInfo.tagHash == AnimatorHashes.GetHash("FIRST_ROAR"),
			() => Singleton<Sounds>.I.PlaySE(_owner.SEParam.GetClip(_owner.SEParam.Roar))
		);

		UnityUtils.InvokeWhenever(
			this,
			() =>
			{
				if (_owner.Animation)
				{
					var stateInfo = _owner.Animation.AnimatorStateInfo;
					return stateInfo.tagHash == AnimatorHashes.GetHash("ROAR") && stateInfo.normalizedTime >= 0.2f;
				}
				return false;

			},
			() => Singleton<Sounds>.I.PlaySE(_owner.SEParam.GetClip(_owner.SEParam.Roar))
		);

		UnityUtils.InvokeWhenever(
			this,
			() =>
			{
				if (_owner.Animation)
				{
					var stateInfo = _owner.Animation.AnimatorStateInfo;
					// normalizedTime >= 0 holds for any normal progress, so this condition rests
					// on the tag.
					return stateInfo.tagHash == AnimatorHashes.GetHash("DAMAGE_ROAR") && stateInfo.normalizedTime >= 0.0f;
				}
				return false;

			},
			() => Singleton<Sounds>.I.PlaySE(_owner.SEParam.GetClip(_owner.SEParam.Roar))
		);

		UnityUtils.InvokeWhenever(
			this,
			() => _owner.Animation && _owner.Animation.AnimatorStateInfo.tagHash == AnimatorHashes.GetHash("FIRST_LANDING_FLAP"),
			() => Singleton<Sounds>.I.PlaySE(_owner.SEParam.GetClip(_owner.SEParam.Move))
		);

		UnityUtils.InvokeWhenever(
			this,
			() => _owner.Animation && _owner.Animation.AnimatorStateInfo.tagHash == AnimatorHashes.GetHash("FLYING_FLAP"),
			() => {
				// Flaps during DRAGON_FIRST_LANDING make no sound here; that phase has its own
				// FIRST_LANDING_FLAP trigger.
				if (_owner.State && _owner.State.Current != Logic_Character_State.STATE.DRAGON_FIRST_LANDING)
				{
					Singleton<Sounds>.I.PlaySE(_owner.SEParam.GetClip(_owner.SEParam.Move));
				}
			}
		);

		UnityUtils.InvokeWhenever(
			this,
			() => _owner.CacheTrans.position.y <= 0.1f,
			() => {
				// No landing sound plays while the state is NONE.
				if (_owner.State && _owner.State.Current != Logic_Character_State.STATE.NONE)
				{
					Singleton<Sounds>.I.PlaySE(_owner.SEParam.GetClip(_owner.SEParam.Land));
				}
			}
		);
		
		UnityUtils.InvokeWhenever(
			this,
			() =>
			{
				if (_owner.Animation)
				{
					var stateInfo = _owner.Animation.AnimatorStateInfo;
					// The breath sound comes at 20% of METEOR, ahead of the breath effect that
					// DragonMeteorState plays at 30%.
					return stateInfo.tagHash == AnimatorHashes.GetHash("METEOR") && stateInfo.normalizedTime >= 0.2f;
				}
				return false;

			},
			() => Singleton<Sounds>.I.PlaySE(_owner.SEParam.GetClip(_owner.SEParam.Breath))
		);
	}
}
