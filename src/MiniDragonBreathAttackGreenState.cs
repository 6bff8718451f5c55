/*
 * Drives a mini dragon's green breath, a burst around the dragon's body rather than a cone.
 * OnEnter waits for the BREATH_ATTACK animator tag, then plays the green effect at the dragon's
 * position 0.15 s later. At 1 s after the tag it re-centres the sphere on the dragon and damages
 * every live, active opponent the sphere touches. In parallel it waits until that animation is 90%
 * through, then returns to WAIT and finishes the turn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MiniDragonBreathAttackGreenState : State<CharacterBase>
{
	[SerializeField] private Sphere _sphere;

	/// <summary>
	/// Radius is 6 for both king variants (normal and event), and 5 for the other green types and
	/// for any other character type.
	/// </summary>
	private float BREATH_SPHERE_RADIUS {
		get {
			switch( Owner.CharacterType )
			{
			case CHARA_TYPE.MINI_DRAGON_GREEN_EVENT:
			case CHARA_TYPE.MINI_DRAGON_GREEN:
				return 5f;
			case CHARA_TYPE.KING_MINI_DRAGON_GREEN_EVENT:
			case CHARA_TYPE.KING_MINI_DRAGON_GREEN:
				return 6f;
			default:
				return 5f;
			}
		}
	}
	public MiniDragon Owner
    {
        get { return (MiniDragon)base.Owner;}
    }

    public override void OnEnter()
    {
		Owner.Effect.BreathWaitEffect.End();
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("BreathStart"), false);
		Owner.CacheAnimator.SetBool( AnimatorHashes.GetHash("BreathAttack"), true );

		// ブレス攻撃開始
		var coroutine = UnityUtils.WaitUntil(this, () => Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0).tagHash == AnimatorHashes.GetHash("BREATH_ATTACK"));
		this.InvokeAfterCoroutine(coroutine, () =>
		{
			this.InvokeAfterSeconds(0.15f, () => {
				Owner.Effect.BreathGreenEffect( Owner.CacheTrans.position );
			});
			this.InvokeAfterSeconds(1f, () => {
				// Without this re-centring, the hit test would use the spot where the dragon stood
				// when Start ran, not where it breathes.
				_sphere.center = Owner.CacheTrans.position;
				var targets = GetTargets();
				foreach (var target in targets)
				{
					DealDamage(target);
				}
			});
		});

		var waitAnimationCoroutine = UnityUtils.WaitUntil(this, () =>
		{
			var state = Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0);
			
			return state.tagHash == AnimatorHashes.GetHash("BREATH_ATTACK") &&
			state.normalizedTime >= 0.9f;
		});
		this.InvokeAfterCoroutine(waitAnimationCoroutine, () =>
		{
			Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("BreathAttack"), false);
			Owner.State.Change( Logic_Character_State.STATE.WAIT,true);
			Owner.Operator.ExecuteOperations(new FinishTurnOperation());
		});
	}

	private void Start()
	{
		// The sphere is created at Start; its centre is moved to the dragon when damage is dealt.
		_sphere = new Sphere();
		_sphere.center = Owner.CacheTrans.position;
		_sphere.radius = BREATH_SPHERE_RADIUS;
	}

	/// <summary>
	/// Builds two attack parts: a physical Blow hit from the breath attack power, and an elemental
	/// hit from the owner's first attribute. Both go into one damage operation that cannot be
	/// countered, and both then drive the attribute effect on the target.
	/// </summary>
	private void DealDamage( CharacterBase target )
	{
		var attackInfo = new AttackInfo {
			Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(MiniDragon.ATTACK_NUMBERS.BREATH),
			Attributes = AttackAttributes.Blow,
		};

		var _attackInfo = new AttackInfo {
			Attack = Owner.GetElementAttackPower( MiniDragon.ATTACK_NUMBERS.BREATH ),
			Attributes = Owner.attributes[ 0 ],
		};

		var damageOperation = Owner.CreateDamageOperation(
			target,
			attackInfo,
			DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER,
			3f,
			.8f,
			_attackInfo
		);
		target.Operator.ExecuteOperations( damageOperation );
		Owner.PlayAttrEffect( new AttackInfo[]{ attackInfo, _attackInfo }, target );
	}


	/// <summary>
	/// Sphere hits are filtered to existing, alive objects and snapshotted into an array. They are
	/// then narrowed to the owner's opponents that are active in the hierarchy and are characters.
	/// </summary>
	private IEnumerable<CharacterBase> GetTargets()
    {
        var objects = StageObjectUtils.StageObjectsIntersectsWith(_sphere).
            Existing().
            Alive().
            ToArray();
		return StageObjectUtils.Opponents(objects, Owner).
			Where( stageObj => stageObj.gameObject.activeInHierarchy ).
			OfType<CharacterBase>();
	}
}
