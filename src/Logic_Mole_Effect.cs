/*
 * Manages the mole's visual effects. It lists the effect names it needs, builds one EffectSession
 * per name in Init, and starts the idle effect, which follows the mole. Death, dive, dive attack
 * and defense-up effects are activated once at a position. The grave attack instead spawns an
 * effect and slides it along the ground with iTween for DURATION seconds at SPEED units per
 * second, then stops and deactivates it. The run effect is offered only while the mole is above
 * ground.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Logic_Mole_Effect : Logic_Character_Effect {
    /// <summary>
    /// Narrows the base owner to Mole. The direct cast throws if the owner is some other character
    /// type.
    /// </summary>
    public Mole Owner {
        get {
            return (Mole)base.Owner;
        }
    }
    public override string RunEffect {
        #region implemented abstract members of Logic_Character_Effect
        get {
            // Gives the slime run effect name while the mole is not diving, and null while it
            // dives.
            if (Owner.Dive == false) {
                return Parameter.Slime_Run;
            }
            return null;
        }
        #endregion
    }
    /// <summary>
    /// Grave travel: t runs from 0 to 2.5 over 2.5 seconds with an offset of t * 8. The effect
    /// therefore ends 20 units ahead of its start.
    /// </summary>
    public const float DURATION = 2.5f;
    public const float SPEED = 8.0f;
    public EffectSession IdleEffect {
        get; private set;
    }
    public EffectSession GraveEffect {
        get; private set;
    }
    public EffectSession DiveEffect {
        get; private set;
    }
    public EffectSession DiveAttackEffect {
        get; private set;
    }
    public EffectSession DiveDamageEffect {
        get; private set;
    }
    public EffectSession DeadEffect {
        get; private set;
    }
    public EffectSession MoleDefenseUPEffect {
        get; private set;
    }

    #region implemented abstract members of Logic_Character_Effect
    /// <summary>
    /// Yields seven names lazily, the same seven that Init wraps in sessions.
    /// </summary>
    protected override IEnumerable<string> UniqueEffects {
        get {
            yield return Parameter.Mole_Idle;
            yield return Parameter.Mole_Grave;
            yield return Parameter.Mole_Dive;
            yield return Parameter.Mole_DiveAttack;
            yield return Parameter.Mole_DiveDamage;
            yield return Parameter.Mole_Die;
            yield return Parameter.Mole_DefenseUP;
        }
    }
    #endregion

    #region implemented abstract members of Logic_Character_Effect
    public override void Init(CharacterParameter parameter) {
        base.Init(parameter);

        // Setup EffectSessions
        IdleEffect = new EffectSession(this, Parameter.Mole_Idle);
        GraveEffect = new EffectSession(this, Parameter.Mole_Grave);
        DiveEffect = new EffectSession(this, Parameter.Mole_Dive);
        DeadEffect = new EffectSession(this, Parameter.Mole_Die);
        DiveDamageEffect = new EffectSession(this, Parameter.Mole_DiveDamage);
        DiveAttackEffect = new EffectSession(this, Parameter.Mole_DiveAttack);
        MoleDefenseUPEffect = new EffectSession(this, Parameter.Mole_DefenseUP);

        // Set idle effect to Chaser
        IdleEffect.Begin();
        IdleEffect.EffectInstance.GetComponent<Chaser>().ChangeTarget(Owner.CacheTrans);
    }
    #endregion

    void OnDisable() {
        // The null check covers a disable that happens before Init has created the session.
        if (IdleEffect != null) {
            IdleEffect.End();
        }
    }

    /// <summary>
    /// Virtual so that Logic_MoleAttribute_Effect can activate the effect from its own asset path.
    /// This version uses Parameter.Mole_Grave.
    /// </summary>
    public virtual void GraveAttack() {
        var effect = ActivateEffect(Parameter.Mole_Grave, Owner.CacheTrans.position);
        PlayGraveAttack(effect);
    }

    public void PlayGraveAttack(EffectBase effect) {
        var effectTransform = effect.transform;
        var origin_pos = Owner.CacheTrans.position;
        // The start point is flattened to y = 0, so the effect slides along the ground plane
        // whatever the mole's height.
        origin_pos = new Vector3(origin_pos.x, 0, origin_pos.z);

        // The direction is read once. Turning the mole during the tween does not steer the effect.
        var dir_xz = Owner.CacheTrans.forward;

        var param = new Hashtable();
        param["name"] = "graveattack";
        param["from"] = 0f;
        param["to"] = DURATION;
        param["time"] = DURATION;
        // Example: at t = 1.25 the effect sits 10 units ahead of the start point along the
        // captured direction.
        param["onupdate"] = (Action<float>)((t) => {
            effectTransform.position = origin_pos + dir_xz * t * SPEED;
        });
        param["easetype"] = iTween.EaseType.linear;
        // When the tween completes, the effect is stopped and handed back through
        // DeactivateEffect.
        param["oncomplete"] = (Action)(() => {
            effect.Stop();
            DeactivateEffect(effect);
        });
        // The tween is attached to the effect's own GameObject.
        iTween.ValueTo(effect.gameObject, param);
    }

    public void DieEffect() {
        ActivateEffect(Parameter.Mole_Die, Owner.CacheTrans.position);
    }

    public void PlayDiveEffect(Vector3 pos) {
        ActivateEffect(Parameter.Mole_Dive, pos);
    }

    public void PlayDiveAttackEffect(Vector3 pos) {
        ActivateEffect(Parameter.Mole_DiveAttack, pos);
    }

    public void PlayMoleDefenseUPEffect() {
        ActivateEffect(Parameter.Mole_DefenseUP, Owner.CacheTrans.position);
    }

} // Logic_Mole_Effect
