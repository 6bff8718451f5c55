/*
 * Handles a mini dragon's fire-breath turn. Entering ends the wait effect, flips the animator to
 * the attack and plays the breath sound. Once the BREATH_ATTACK tag is reached and 0.15 s pass, it
 * plays the breath effect along the mouth's facing and damages every active opponent in a
 * 45-degree fan of radius 4. A separate wait ends the state at 90% of that animation by returning
 * to WAIT and finishing the turn.
 */
using UnityEngine;
using System.Linq;

public class MiniDragonBreathAttackState : State<CharacterBase>
{
    /// <summary>
    /// Built once in Start and then hidden; OnEnter relies on it for the hit test.
    /// </summary>
    private FanArea _fanArea;

    public MiniDragonBreathAttackState() : base()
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
		((Logic_MiniDragon_Sound)Owner.Sound).BreathSE();

		// ブレス攻撃開始
		var coroutine = UnityUtils.WaitUntil(this, () => Owner.CacheAnimator.GetCurrentAnimatorStateInfo(0).tagHash == AnimatorHashes.GetHash("BREATH_ATTACK"));
        this.InvokeAfterCoroutine(coroutine, () =>
        {
            this.InvokeAfterSeconds(0.15f, () =>
            {
                // The effect and the hit test run in the same callback, so damage lands the moment
                // the effect appears.
                Owner.Effect.BreathEffect(Owner.Mouth.position, Owner.Mouth.forward);
                
                var otherAppearance = AIUtil.StageObjectsIntersectsWith(_fanArea).OfType<CharacterBase>();
                // Inactive objects are dropped first; opponents are those whose PlayerType differs
                // from the dragon's.
                var opponents = otherAppearance.Where(c => c.gameObject.activeInHierarchy).Where(c => c.PlayerType != Owner.PlayerType);

                foreach (var target in opponents)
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
        _fanArea = AIUtil.CreateFanArea(Owner, false);
        _fanArea.CentralAngle = 45;
        _fanArea.Radius = 4f;
        _fanArea.Color = new Color(1f, 0f, 0f, 0.5f);
        _fanArea.Hide();
    }

    /// <summary>
    /// A single Fire-attributed hit from the breath attack power, with no separate elemental part
    /// as the charge has.
    /// </summary>
    private void DealDamage(CharacterBase target)
    {
		// ブレスの攻撃＋炎属性付与
		var attackInfo = new AttackInfo {
			Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(MiniDragon.ATTACK_NUMBERS.BREATH),
			Attributes = AttackAttributes.Fire,
		};
        var damageOperation = Owner.CreateDamageOperation(
            target, 
            attackInfo,
            DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE,
            3f,
            .8f
        );
        target.Operator.ExecuteOperations(damageOperation);
    }    
}
