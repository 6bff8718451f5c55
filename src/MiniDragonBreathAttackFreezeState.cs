/*
 * Runs a mini dragon's ice-breath turn. On entry it ends the wind-up effect, switches the animator
 * from breath start to breath attack, and plays the freeze sound if the sound component supports
 * it. Once the animator reaches the BREATH_ATTACK tag and 0.1 s more pass, it gathers active
 * opponents inside the fan area built in Start, aims the freeze effect, and damages and freezes
 * each one. A separate wait on the same animation, at 90% played, clears the flag, returns the
 * dragon to WAIT and finishes the turn.
 */
using UnityEngine;
using System.Linq;

public class MiniDragonBreathAttackFreezeState : State<CharacterBase>
{
    /// <summary>
    /// Hit area for the breath, built in Start with a 45-degree angle and the owner's breath
    /// radius. OnEnter queries it, so Start is expected to have run before the first breath.
    /// </summary>
    private FanArea _fanArea;

    public MiniDragonBreathAttackFreezeState() : base()
    {
    }

    public MiniDragon Owner
    {
        get { return (MiniDragon)base.Owner; }
    }

    public override void OnEnter()
    {
        Owner.Effect.BreathWaitEffect.End();
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("BreathStart"), false);
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("BreathAttack"), true);

		// 氷のブレス
		var mdis = Owner.Sound as Logic_MiniDragon_Sound;
		// The as cast yields null for any other sound component, so the sound is skipped instead
		// of throwing.
		if (mdis != null) {
			mdis.FreezeBreathSE();
		}

		// ブレス攻撃開始
        var coroutine = UnityUtils.WaitUntil(this, () => Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0).tagHash == AnimatorHashes.GetHash("BREATH_ATTACK"));

        this.InvokeAfterCoroutine(coroutine, () =>
        {
            this.InvokeAfterSeconds(0.1f, () =>
            {
                var dir = Owner.Mouth.forward;
                var otherAppearance = AIUtil.StageObjectsIntersectsWith(_fanArea).OfType<CharacterBase>();
				var otherActiveAppearance = otherAppearance.Where(c => c.gameObject.activeInHierarchy);
                var opponents = otherActiveAppearance.Where(c => c.PlayerType != Owner.PlayerType);
				// Orders by descending distance, so this picks the opponent farthest from the
				// dragon; the choice is used only to aim the effect.
				var target = otherActiveAppearance
                    .Where(c => c.PlayerType != Owner.PlayerType)
					.OrderByDescending(c => (c.gameObject.transform.position - Owner.transform.position).magnitude)
                    .FirstOrDefault();

                // With no opponent in the fan, the effect keeps the mouth's forward direction and
                // blink stays true. With at least one, it aims from the mouth to the chosen target
                // and blink becomes false.
                bool is_blink = true;
                if( 0 < opponents.ToList().Count && target != null )
                {
                    dir = (target.transform.position - Owner.Mouth.position).normalized;
                    is_blink = false;
                }

                Owner.Effect.BreathFreezeEffect(
                    Owner.Mouth.position,
                    dir,
                    is_blink
                );

				// Every active opponent in the fan is hit, not only the aimed target.
				foreach (var target2 in opponents)
                {
                    DealDamage(target2);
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
        _fanArea = AIUtil.CreateFanArea(Owner, false);
        _fanArea.CentralAngle = 45;
        _fanArea.Radius = GetFanAreaRadius();
        _fanArea.Color = new Color(1f, 0f, 0f, 0.5f);
        _fanArea.Hide();
    }

    private float GetFanAreaRadius()
    {
        return Owner.BREATH_RADIUS;
    }

    /// <summary>
    /// Each hit sends two operations to the target: ice damage from the breath attack power and the
    /// owner's ice rate, then a freeze status carrying that same rate.
    /// </summary>
    private void DealDamage(CharacterBase target)
    {
		// ブレスの攻撃
		var attackInfo = new AttackInfo {
			Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(MiniDragon.ATTACK_NUMBERS.BREATH),
			Attributes = AttackAttributes.Ice,
			AttackAttributesValue = Owner.IceAttackRate(),		//属性特効アップレート
		};
        var damageOperation = Owner.CreateDamageOperation(
            target, 
            attackInfo,
			DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE,
			0,
            0
        );
        target.Operator.ExecuteOperations(damageOperation);


		// 氷属性付与
		var toBeFrozenStatusOperation = new ToBeFrozenStatusOperation {
			damageRate = Owner.IceAttackRate(),
			turnCount = 1000,		// 1000ターンは止まったまま
		};
        target.Operator.ExecuteOperations(toBeFrozenStatusOperation);
    }    
}
