/*
 * Runs one dark-attack turn for the Minotaur. SetAttackTarget is called first. OnEnter then turns
 * toward the target, starts the attack animation and the dark effect on timers, and waits until
 * the ATTACK-tagged animation is half done. Damage is dealt 0.8 seconds after that. Damage goes to
 * every active, opposing character caught by a sphere cast along the owner's ray within range, not
 * only the chosen target. Both the no-target path and the normal path end by switching to WAIT and
 * executing FinishTurnOperation. OnExit clears the target and stops the camera dolly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MinotaurDarkAttackState : State<CharacterBase>
{
    /// <summary>
    /// Compared against squared distance, so the real reach is sqrt(1000), about 31.6 units.
    /// </summary>
    private const float ATTACK_RANGE = 1000f;

    private CharacterBase _attackTarget;

    public Minotaur Owner
    {
        get
        {
            return (Minotaur)base.Owner;
        }
    }

    public CharacterBase AttackTarget
    {
        get
        {
            return _attackTarget;
        }
    }

    public void SetAttackTarget(CharacterBase attackTarget)
    {
        this._attackTarget = attackTarget;
    }

    public override void OnEnter()
    {
        Owner.CameraController.AddTarget(_attackTarget);
        Owner.CameraController.StartDolly();

        // Without a target the turn ends at once: back to WAIT, finish the turn, and force the
        // Idle animation.
        if (!_attackTarget)
        {
            Debug.Log("MinotaurDarkAttackState has no attack target!", this);
            Owner.State.Change(Logic_Character_State.STATE.WAIT, execute_transition: true);
            Owner.Operator.ExecuteOperations(new FinishTurnOperation());
            Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Idle"));
            return;
        }

        // Look towards target
        AIUtil.LookAtTarget(Owner, _attackTarget, 0.5f);

        // Start animation and effect
        UnityUtils.InvokeAfterSeconds(this, 0.5f, () =>
        {
            Owner.Animation.PlayAttack();
        });
        UnityUtils.InvokeAfterSeconds(this, 1.7f, () =>
        {
            Owner.Effect.DarkAttack();
        });

        // Polls until the animator is in an ATTACK-tagged state at least halfway through. The
        // stop, the sound and the delayed damage run only after that.
        var wait = UnityUtils.WaitUntil(this, () =>
        {
            var info = Owner.Animation.AnimatorStateInfo;
            return info.tagHash == AnimatorHashes.GetHash("ATTACK") &&
                   info.normalizedTime >= 0.5f;
        });

        AIUtil.InvokeAfterCoroutine(this, () =>
        {
            Owner.Animation.StopAttack();
            Owner.Sound.AttackSE();

            // Damage lands 0.8 s after the halfway point. The state then returns to WAIT and ends
            // the turn.
            UnityUtils.InvokeAfterSeconds(this, 0.8f, () =>
            {
                DealDamage();

                Owner.State.Change(Logic_Character_State.STATE.WAIT, execute_transition: true);
                Owner.Operator.ExecuteOperations(new FinishTurnOperation());
            });
        }, wait);
    }

    public override void OnExit()
    {
        _attackTarget = null;
        Owner.CameraController.StopDolly();
    }

    private void DealDamage()
    {
        var targets = GetTargets();
        foreach (var target in targets)
        {
            // Each target takes a plain hit from the ATTACK slot of AttackPowers and a separate
            // elemental hit carrying the first attribute. ElementAtOrDefault gives the default
            // value if the list is too short.
            var attack = new AttackInfo
            {
                Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Minotaur.ATTACK_NUMBERS.ATTACK),
            };
            var elementalAttack = new AttackInfo
            {
                Attack = Owner.GetElementAttackPower(Minotaur.ATTACK_NUMBERS.ATTACK),
                Attributes = Owner.attributes[0],
            };

            // The flags put the target into its damage state and prevent a counter.
            var damageOpr = Owner.CreateDamageOperation(target, attack, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER, 3f, 2f, elementalAttack);
            var hitEffect = Owner.Effect.CreateHitEffectParameter();

            target.Operator.ExecuteOperations(damageOpr, hitEffect);
            // Attribute effects are played for both hits together.
            Owner.PlayAttrEffect(new[] { attack, elementalAttack }, target);
        }

    }

    private IEnumerable<CharacterBase> GetTargets()
    {
        // The sphere radius is half the owner's radius; for example, a Radius of 4 casts a 2-unit
        // sphere.
        var ray = Owner.GetRay();
        var radius = Owner.Radius / 2f;
        // Keeps hits whose collider object has a CharacterBase that is active in the hierarchy,
        // has a different PlayerType, and lies within ATTACK_RANGE in squared distance. The
        // filtering runs when DealDamage iterates the result.
        return Physics
            .SphereCastAll(ray, radius)
            .Select(hit => new { hit, chara = hit.collider.GetComponent<CharacterBase>() })
            .Where(a => a.chara != null)
            .Where(a => a.chara.gameObject.activeInHierarchy)
            .Where(a => a.chara.PlayerType != Owner.PlayerType)
            .Select(a => new { a, distance = (a.chara.CacheTrans.position - Owner.CacheTrans.position).sqrMagnitude })
            .Where(a => a.distance <= ATTACK_RANGE)
            .Select(a => a.a.chara);
    }
}
