/*
 * Runs a mini dragon's white breath, which hits everything around the dragon. After the animator
 * reaches BREATH_ATTACK, at 0.15 s the sphere is centred on the dragon and the white effect plays
 * there. At 1 s the live, active opponents inside the sphere are damaged. The 0.15 s step sets the
 * centre that the 1 s step reads, so the two delays must keep that order. A second wait ends the
 * turn at 90% of the animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MiniDragonBreathAttackWhiteState : State<CharacterBase>
{
    /// <summary>
    /// Its radius is taken from the owner's breath radius in Start, not picked by character type.
    /// </summary>
    [SerializeField] private Sphere _sphere;

	public MiniDragon Owner
    {
        get { return (MiniDragon)base.Owner;}
    }

    public override void OnEnter()
    {
		Owner.Effect.BreathWaitEffect.End();
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("BreathStart"), false);
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("BreathAttack"), true);

		var coroutine = UnityUtils.WaitUntil(this, () => Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0).tagHash == AnimatorHashes.GetHash("BREATH_ATTACK"));
        this.InvokeAfterCoroutine(coroutine, () =>
        {
			this.InvokeAfterSeconds(0.15f, () => {
				_sphere.center = Owner.CacheTrans.position;
				Owner.Effect.BreathWhiteEffect( Owner.CacheTrans.position );
			});
			this.InvokeAfterSeconds(1f, () => {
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
		// The centre is set at Start and moved to the dragon's position when the effect plays.
		_sphere = new Sphere();
		_sphere.center = Owner.CacheTrans.position;
		_sphere.radius = Owner.BREATH_RADIUS;
	}

	/// <summary>
	/// Two-part hit: a Blow part from the breath attack power plus an elemental part from the
	/// owner's first attribute, merged into one damage operation that cannot be countered.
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
	/// Returns a lazy query over an array snapshot; the opponent and active filters run only when
	/// the caller iterates it.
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
