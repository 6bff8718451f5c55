/*
 * Runs a mini dragon's yellow breath, a gravity attack aimed at each opponent around it. After the
 * animator reaches BREATH_ATTACK and 0.15 s pass, it finds live, active opponents within a sphere
 * centred on the dragon. It then launches a dark breath effect from the mouth toward each one,
 * leaving the damage to the effect's callback. The turn ends separately when the attack animation
 * reaches 90%.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MiniDragonBreathAttackYellowState : State<CharacterBase>
{
	[SerializeField] private Sphere _sphere;

	/// <summary>
	/// Radius is 6 for the king yellow, and 5 for the normal yellow or any other type.
	/// </summary>
	private float BREATH_SPHERE_RADIUS {
		get {
			switch( Owner.CharacterType )
			{
			case CHARA_TYPE.MINI_DRAGON_YELLOW:
				return 5f;
			case CHARA_TYPE.KING_MINI_DRAGON_YELLOW:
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
				var targets = GetTargets();
				foreach (var target in targets)
				{
					Debug.LogError("target = " + target );
					// Damage is handed to the effect's callback, which receives the target back,
					// rather than being dealt here.
					Owner.Effect.BreathDarkEffect( Owner.Mouth.position, Owner.Mouth.forward, target, (t) => {
						DealDamage(t);
					});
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
		_sphere = new Sphere();
		_sphere.center = Owner.CacheTrans.position;
		_sphere.radius = BREATH_SPHERE_RADIUS;
	}

	private void DealDamage( CharacterBase target )
	{
		// Attack and attribute value are both the reciprocal of the breath power; for example, a
		// power of 4 gives 0.25 for each.
		float val = 1f / Owner.Parameter.AttackPowers.ElementAtOrDefault(MiniDragon.ATTACK_NUMBERS.BREATH);
		var attackInfo = new AttackInfo {
			Attack = val,
			Attributes = AttackAttributes.Gravity,
			AttackAttributesValue = val,		//属性特効アップレート
		};


		var damageOperation = Owner.CreateDamageOperation(
			target,
			attackInfo,
			DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE,
			0f,
			0f
		);
		target.Operator.ExecuteOperations( damageOperation );


	}


	private IEnumerable<CharacterBase> GetTargets()
    {
		// Re-centres on every call, so targets are measured from where the dragon stands when the
		// hit fires.
		_sphere.center = Owner.CacheTrans.position;
        var objects = StageObjectUtils.StageObjectsIntersectsWith(_sphere).
            Existing().
            Alive().
            ToArray();
		return StageObjectUtils.Opponents(objects, Owner).
			Where( stageObj => stageObj.gameObject.activeInHierarchy ).
			OfType<CharacterBase>();
	}
}
