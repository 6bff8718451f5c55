/*
 * Manages the visual effects of one character. Init runs once and builds the named EffectSession
 * handles, the buff-effect table and the passive-skill table. After that, effects are spawned and
 * destroyed through the EffectManager singleton. Effects started through ActivateEffect are
 * recorded in a private list, so that DeactivateEffect, ClearEffects and OnDestroy can remove
 * them; the one-shot helpers also schedule removal after the effect's maximum duration. The
 * passive-skill, attribute and defense play methods call CreateEffect directly and schedule their
 * own destruction, so those instances never enter the list. Subclasses plug in RunEffect,
 * UniqueEffects, DefaultEffectPosition, PrepareEffect and DieEffect.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class Logic_Character_Effect : Logic_Character_Base, ICharacterStatusObserver, IComponentInterface
{
    /// <summary>
    /// Resist thresholds used by PlayAttributeEffect: a resist at or below -50 selects the large
    /// hit effect, at or below -25 the middle one, and any other negative value the small one.
    /// </summary>
    const int DAMAGED_RESIST_THRESHOLD_MIDDLE = -25;
    const int DAMAGED_RESIST_THRESHOLD_LARGE = -50;
    const int PROTECTED_RESIST_THRESHOLD = 0;

    /// <summary>
    /// Set as the last step of Init. It makes later Init calls return at once, and ActivateEffect
    /// refuses to run while it is false.
    /// </summary>
    private bool _initialized;

    /// <summary>
    /// Read through EffectManager.I on every access, so it always reflects the parameter set the
    /// manager holds at that moment.
    /// </summary>
    public EffectParameter Parameter { get { return EffectManager.I.EffectParam; } }
	/// <summary>
	/// Holds the instances created by ActivateEffect. DeactivateEffect removes single entries and
	/// ClearEffects empties it; effects made by the direct CreateEffect calls further down are
	/// never added.
	/// </summary>
	private readonly List<EffectBase> _effectInstances = new List<EffectBase>();

	/// <summary>
	/// Records each path after LoadEffect has asked the manager to load it. Being a set, a path
	/// loaded twice is kept once.
	/// </summary>
	private readonly HashSet<string> _loadedEffects = new HashSet<string>();
    /// <summary>
    /// Null until Init runs. Init then gives every BUFF_EFFECT_TYPE value an inner dictionary and
    /// fills levels ONE and TWO for the six buff and debuff types.
    /// </summary>
    private Dictionary<BUFF_EFFECT_TYPE, Dictionary<BUFF_EFFECT_LEVEL, EffectSession>> _buffEffects;
    /// <summary>
    /// Maps a passive skill type to its effect path for PlayPassiveSkillEffect; Init fills it with
    /// five entries.
    /// </summary>
    private Dictionary<PASSIVE_EFFECT_TYPE, string> _skillEffects;
    /// <summary>
    /// The single barrier idle effect currently held. While it is non-null,
    /// ActivateSkillBarrierIdleEffect spawns nothing.
    /// </summary>
    private EffectBase skillBarrierIdle;
    /// <summary>
    /// The single countdown loop effect currently held. While it is non-null,
    /// ActivateCountDownDeathBuffEffect spawns nothing, until DeactivateCountDownDeathBuffEffect
    /// clears it.
    /// </summary>
    private EffectBase countDownDeathBuff;

	public IEnumerable<EffectBase> ActiveEffects { get { return _effectInstances.Existing(); } }

    /// <summary>
    /// Null by default. Init preloads it only when a subclass returns a non-empty path.
    /// </summary>
    public virtual string RunEffect { get { return null; } }

    /// <summary>
    /// Position used by the overloads that take none. It is read from the owner's cached transform
    /// at call time, not at creation.
    /// </summary>
    protected virtual Vector3 DefaultEffectPosition { get { return Owner.CacheTrans.position; } }

    /// <summary>
    /// These sessions are built once in Init, each bound to this component and one common effect
    /// path; before Init they are all null.
    /// </summary>
    public EffectSession PoisonEffect { get; private set; }
    public EffectSession DeadlyPoisonEffect { get; private set; }
    public EffectSession PetrifiedEffect { get; private set; }
    public EffectSession StunEffect { get; private set; }
    public EffectSession ReviveRervationEffect { get; private set; }
    public EffectSession ReduceAtkEffect { get; private set; }
    public EffectSession ReduceDefEffect { get; private set; }
    public EffectSession ReduceMovEffect { get; private set; }
    public EffectSession ReduceSpdEffect { get; private set; }
    public EffectSession FrozenEffect { get; private set; }
    public EffectSession DeFrozenEffect { get; private set; }
    public EffectSession CountDownDeathInvokeEffect { get; private set; }
    public EffectSession CountDownDeath1Effect { get; private set; }
    public EffectSession CountDownDeath2Effect { get; private set; }
    public EffectSession CountDownDeath3Effect { get; private set; }
    public EffectSession CountDownDeath4Effect { get; private set; }
    public EffectSession CountDownDeath5Effect { get; private set; }
    public EffectSession CountDownDeath6Effect { get; private set; }
    public EffectSession CountDownDeath7Effect { get; private set; }
    public EffectSession CountDownDeathStartEffect { get; private set; }
    public EffectSession CountDownDeathLoopEffect { get; private set; }
    public EffectSession CountDownDeathCancelEffect { get; private set; }
    public EffectSession SkillBarrierStartEffect { get; private set; }
    public EffectSession SkillBarrierIdleEffect { get; private set; }
    public EffectSession SkillBarrierEndEffect { get; private set; }
    public EffectSession ShieldEffect { get; private set; }
    public EffectSession ShieldDestroyEffect { get; private set; }

    /// <summary>
    /// Plain double indexing. It throws NullReferenceException before Init, and
    /// KeyNotFoundException for a type whose inner dictionary has no entry for that level. For
    /// example, (ATTACK_BUFF, TWO) returns the session built on Common_AttackBuff_Level2.
    /// </summary>
    public EffectSession GetBuffEffect(BUFF_EFFECT_TYPE effectType, BUFF_EFFECT_LEVEL effectLevel)
    {
        return _buffEffects[effectType][effectLevel];
    }

    public void ClearBuffEffects()
    {
        // The SelectMany result selector returns each inner session, flattening the two-level
        // table. End is then called on every registered session, running or not. Calling this
        // before Init throws, because _buffEffects is still null.
        var effects = _buffEffects.Values.SelectMany(value => value.Values, (value, effect) => effect);
        foreach (var effect in effects) effect.End();
    }

    /// <summary>
    /// Empty by default. Subclasses yield extra paths, which AllEffects appends after
    /// CommonEffects.
    /// </summary>
    protected virtual IEnumerable<string> UniqueEffects { get { yield break; } }

    /// <summary> 共有エフェクトのパス一覧 </summary>
    IEnumerable<string> CommonEffects
    {
        // Yields lazily and reads Parameter afresh on each enumeration. Only Common_HP_Block comes
        // from EffectParamUS instead of EffectParam, matching the HP_BLOCK entry in Init.
        get
        {
            yield return Parameter.Common_Poison;
            yield return Parameter.Common_PoisonDamage;
            yield return Parameter.Common_FireDamage;
            yield return Parameter.Common_DeadlyPoison;
            yield return Parameter.Common_DeadlyPoisonDamage;
            yield return Parameter.Common_Stun;
            yield return Parameter.Common_ReviveReservation;
            yield return Parameter.Common_Resurrection;
            yield return Parameter.Common_AttackBuff_Level1;
            yield return Parameter.Common_AttackBuff_Level2;
            yield return Parameter.Common_AttackDebuff_Level1;
            yield return Parameter.Common_AttackDebuff_Level2;
            yield return Parameter.Common_DefenseBuff_Level1;
            yield return Parameter.Common_DefenseBuff_Level2;
            yield return Parameter.Common_DefenseDebuff_Level1;
            yield return Parameter.Common_DefenseDebuff_Level2;
            yield return Parameter.Common_SpeedBuff_Level1;
            yield return Parameter.Common_SpeedBuff_Level2;
            yield return Parameter.Common_SpeedDebuff_Level1;
            yield return Parameter.Common_SpeedDebuff_Level2;
            yield return Parameter.Common_DamageUP;
            yield return Parameter.Common_Drain;
            yield return Parameter.Common_HP_Regene;
            yield return Parameter.Common_SP_Regene;
            yield return EffectManager.I.EffectParamUS.Common_HP_Block;
            yield return Parameter.Common_ReduceAtk;
            yield return Parameter.Common_ReduceDef;
            yield return Parameter.Common_ReduceMov;
            yield return Parameter.Common_ReduceSpd;
            yield return Parameter.Common_SP_Down;
            yield return Parameter.Common_ComboDown;
        }
    }

    /// <summary>
    /// CommonEffects + UniqueEffects.
    /// </summary>
    IEnumerable<string> AllEffects { get { return CommonEffects.Concat(UniqueEffects); } }

    /// <summary>
    /// BUFF_TYPE と positive に共有エフェクトの種類を取得します。
    /// </summary>
    /// <param name="buffType">BUFF_TYPE の値。</param>
    /// <param name="positive">Boolean の真偽値。</param>
    /// <returns>共有のエフェクトの種類を示す値。</returns>
    public static BUFF_EFFECT_TYPE GetEffectType(BUFF_TYPE buffType, bool positive)
    {
        // Combines the stat with the direction: (DEFENSE, false) gives DEFENSE_DEBUFF and (SPEED,
        // true) gives SPEED_BUFF.
        switch (buffType) {
        case BUFF_TYPE.ATTACK:  return positive ? BUFF_EFFECT_TYPE.ATTACK_BUFF  : BUFF_EFFECT_TYPE.ATTACK_DEBUFF;
        case BUFF_TYPE.DEFENSE: return positive ? BUFF_EFFECT_TYPE.DEFENSE_BUFF : BUFF_EFFECT_TYPE.DEFENSE_DEBUFF;
        case BUFF_TYPE.SPEED:   return positive ? BUFF_EFFECT_TYPE.SPEED_BUFF   : BUFF_EFFECT_TYPE.SPEED_DEBUFF;
        }

        // Reached for any BUFF_TYPE other than ATTACK, DEFENSE or SPEED.
        throw new System.InvalidOperationException();
    }

    /// <summary>
    /// BUFF_TYPE と buffValue に、Buff の強化、または弱体化段階を取得します。
    /// </summary>
    /// <param name="buffType">BUFF_TYPE の値。</param>
    /// <param name="buffValue">Buff を表す浮動小数点数の値。</param>
    /// <returns>Buff の強化、または弱体化段階を示す値。</returns>
    public static BUFF_EFFECT_LEVEL GetBuffEffectLevel(BUFF_TYPE buffType, float buffValue)
    {
        // The comparison uses the signed value, so any negative buffValue falls to level ONE.
        switch (buffType) {
        case BUFF_TYPE.ATTACK:
        case BUFF_TYPE.DEFENSE:
            // Attack and defense share a threshold of 50: a value of 49.9 gives ONE and 50 gives
            // TWO.
            return (buffValue >= 50f) ? BUFF_EFFECT_LEVEL.TWO : BUFF_EFFECT_LEVEL.ONE;
        case BUFF_TYPE.SPEED:
            // Speed uses a lower threshold of 10: a value of 12 gives TWO and 9.5 gives ONE.
            return (buffValue >= 10f) ? BUFF_EFFECT_LEVEL.TWO : BUFF_EFFECT_LEVEL.ONE;
        }

        throw new System.InvalidOperationException();
    }

    public override void Init(CharacterParameter parameter)
    {
        // Makes Init idempotent. A second call keeps the sessions and tables from the first and
        // ignores the new parameter.
        if (_initialized) {
            return;
        }

        // A false result from the subclass hook only logs a warning; the sessions below are still
        // built.
        if (!PrepareEffect()) {
            Debug.LogWarning("Failed Logic_Character_Effect.PrepareAssets(). Check AssetBundle : " + this);
        }

        // Common.
        PoisonEffect          = new EffectSession(this, Parameter.Common_Poison);
        // Each assignment replaces the property with a new session bound to this component and the
        // path currently in Parameter.
        DeadlyPoisonEffect    = new EffectSession(this, Parameter.Common_DeadlyPoison);
        PetrifiedEffect       = new EffectSession(this, Parameter.Common_Petrified);
        StunEffect            = new EffectSession(this, Parameter.Common_Stun);
        ReviveRervationEffect = new EffectSession(this, Parameter.Common_ReviveReservation);
        ReduceAtkEffect       = new EffectSession(this, Parameter.Common_ReduceAtk);
        ReduceDefEffect       = new EffectSession(this, Parameter.Common_ReduceDef);
        ReduceMovEffect       = new EffectSession(this, Parameter.Common_ReduceMov);
        ReduceSpdEffect       = new EffectSession(this, Parameter.Common_ReduceSpd);
        FrozenEffect          = new EffectSession(this, Parameter.Common_Frozen);
        DeFrozenEffect        = new EffectSession(this, Parameter.Common_DeFrozen);
        CountDownDeathInvokeEffect = new EffectSession(this, Parameter.Common_CountDownDeath_Invoke);
        CountDownDeath1Effect = new EffectSession(this, Parameter.Common_CountDownDeath_1);
        CountDownDeath2Effect = new EffectSession(this, Parameter.Common_CountDownDeath_2);
        CountDownDeath3Effect = new EffectSession(this, Parameter.Common_CountDownDeath_3);
        CountDownDeath4Effect = new EffectSession(this, Parameter.Common_CountDownDeath_4);
        CountDownDeath5Effect = new EffectSession(this, Parameter.Common_CountDownDeath_5);
        CountDownDeath6Effect = new EffectSession(this, Parameter.Common_CountDownDeath_6);
        CountDownDeath7Effect = new EffectSession(this, Parameter.Common_CountDownDeath_7);
        CountDownDeathStartEffect  = new EffectSession(this, Parameter.Common_CountDownDeath_Start);
        CountDownDeathCancelEffect = new EffectSession(this, Parameter.Common_CountDownDeath_Cancel);
        CountDownDeathLoopEffect   = new EffectSession(this, Parameter.Common_CountDownDeath_Loop);
        SkillBarrierStartEffect = new EffectSession(this, Parameter.Common_SkillBarrier_Start);
        SkillBarrierIdleEffect  = new EffectSession(this, Parameter.Common_SkillBarrier_Idle);
        SkillBarrierEndEffect   = new EffectSession(this, Parameter.Common_SkillBarrier_End);
        ShieldEffect            = new EffectSession(this, Parameter.Common_ShieldWait);
        ShieldDestroyEffect     = new EffectSession(this, Parameter.Common_ShieldDestroy);
        // バフ系
        _buffEffects = new Dictionary<BUFF_EFFECT_TYPE, Dictionary<BUFF_EFFECT_LEVEL, EffectSession>>();
        // Every enum value needs an inner dictionary before the Add calls below, and so that
        // GetBuffEffect finds the outer key. Add throws on a duplicate, so each type and level
        // pair can be registered only once.
        foreach (BUFF_EFFECT_TYPE effectType in System.Enum.GetValues(typeof(BUFF_EFFECT_TYPE)))
            _buffEffects[effectType] = new Dictionary<BUFF_EFFECT_LEVEL, EffectSession>();
        _buffEffects[BUFF_EFFECT_TYPE.ATTACK_BUFF].Add(BUFF_EFFECT_LEVEL.ONE,       new EffectSession(this, Parameter.Common_AttackBuff_Level1));
        _buffEffects[BUFF_EFFECT_TYPE.ATTACK_BUFF].Add(BUFF_EFFECT_LEVEL.TWO,       new EffectSession(this, Parameter.Common_AttackBuff_Level2));
        _buffEffects[BUFF_EFFECT_TYPE.ATTACK_DEBUFF].Add(BUFF_EFFECT_LEVEL.ONE,     new EffectSession(this, Parameter.Common_AttackDebuff_Level1));
        _buffEffects[BUFF_EFFECT_TYPE.ATTACK_DEBUFF].Add(BUFF_EFFECT_LEVEL.TWO,     new EffectSession(this, Parameter.Common_AttackDebuff_Level2));
        _buffEffects[BUFF_EFFECT_TYPE.DEFENSE_BUFF].Add(BUFF_EFFECT_LEVEL.ONE,      new EffectSession(this, Parameter.Common_DefenseBuff_Level1));
        _buffEffects[BUFF_EFFECT_TYPE.DEFENSE_BUFF].Add(BUFF_EFFECT_LEVEL.TWO,      new EffectSession(this, Parameter.Common_DefenseBuff_Level2));
        _buffEffects[BUFF_EFFECT_TYPE.DEFENSE_DEBUFF].Add(BUFF_EFFECT_LEVEL.ONE,    new EffectSession(this, Parameter.Common_DefenseDebuff_Level1));
        _buffEffects[BUFF_EFFECT_TYPE.DEFENSE_DEBUFF].Add(BUFF_EFFECT_LEVEL.TWO,    new EffectSession(this, Parameter.Common_DefenseDebuff_Level2));
        _buffEffects[BUFF_EFFECT_TYPE.SPEED_BUFF].Add(BUFF_EFFECT_LEVEL.ONE,        new EffectSession(this, Parameter.Common_SpeedBuff_Level1));
        _buffEffects[BUFF_EFFECT_TYPE.SPEED_BUFF].Add(BUFF_EFFECT_LEVEL.TWO,        new EffectSession(this, Parameter.Common_SpeedBuff_Level2));
        _buffEffects[BUFF_EFFECT_TYPE.SPEED_DEBUFF].Add(BUFF_EFFECT_LEVEL.ONE,      new EffectSession(this, Parameter.Common_SpeedDebuff_Level1));
        _buffEffects[BUFF_EFFECT_TYPE.SPEED_DEBUFF].Add(BUFF_EFFECT_LEVEL.TWO,      new EffectSession(this, Parameter.Common_SpeedDebuff_Level2));
        // スキル系
        _skillEffects = new Dictionary<PASSIVE_EFFECT_TYPE, string>();
        // Dictionary.Add throws ArgumentException if a passive type is added twice.
        _skillEffects.Add(PASSIVE_EFFECT_TYPE.CRITICAL, Parameter.Common_DamageUP);
        _skillEffects.Add(PASSIVE_EFFECT_TYPE.DRAIN, Parameter.Common_Drain);
        _skillEffects.Add(PASSIVE_EFFECT_TYPE.HP_REGENE, Parameter.Common_HP_Regene);
        _skillEffects.Add(PASSIVE_EFFECT_TYPE.SP_REGENE, Parameter.Common_SP_Regene);
        _skillEffects.Add(PASSIVE_EFFECT_TYPE.HP_BLOCK, EffectManager.I.EffectParamUS.Common_HP_Block);
        // 浮遊エフェクト
        if (!string.IsNullOrEmpty(RunEffect))
            EffectManager.I.LoadEffect(RunEffect, 1);

        // Set last, so if anything above throws, the flag stays false and a later Init starts
        // over.
        _initialized = true;
    }

	public virtual bool PrepareEffect()
	{
		return true;
	}

	public virtual void UnprepareEffect()
	{
	}

	public void LoadEffect(string effectPath)
	{
        // A null or empty path is logged as an error, and it is neither loaded nor recorded.
        if (string.IsNullOrEmpty(effectPath)) {
            Debug.LogError("Null or empty effect path found in the character!", this);
            return;
        }

		// Asks the manager to load this path with a count of 1, the same count Init uses for
		// RunEffect.
		EffectManager.I.LoadEffect(effectPath, 1);
		_loadedEffects.Add(effectPath);
    }

    public string GetEffectPath(string key)
    {
        // Joins three parts with underscores: the owner's runtime class name, its CharacterType
        // and the key. For example, class Foo, type BAR and key "Hit" give "Foo_BAR_Hit".
        return string.Format("{0}_{1}_{2}", Owner.GetType().Name, Owner.CharacterType.ToString(), key);
    }

    public EffectBase ActivateEffect(string effectPath, Vector3 position, bool autodestruct = false)
	{
		// Before Init, this logs an error and returns null, so every wrapper overload also yields
		// null.
		if(!_initialized)
		{
			Debug.LogError(string.Format("Effect `{0}' cannot be activated (the effect class has never been initialized).",effectPath), this);
			return null;
		}
		var effect = EffectManager.I.CreateEffect(effectPath, position);

		// Unity's implicit bool is false both for null and for a destroyed object.
		if(!effect)	return null;

        // Automatic destruction is switched off so this component owns the lifetime: either the
        // scheduled call below ends it, or a caller uses DeactivateEffect or ClearEffects.
        effect.EnableAutoDestroy = false;

        if (autodestruct)
        {
            // Schedules the call on Owner after the effect's maximum duration. Going through
            // DeactivateEffect means the instance also leaves _effectInstances.
            AIUtil.InvokeAfterSeconds(Owner, () => { DeactivateEffect(effect); }, effect.GetMaxDuration());
        }

        var chaser = effect.GetComponent<Chaser>();
        // If the effect carries a Chaser, it is pointed at the owner's transform so it follows the
        // character.
        if (chaser)
        {
            chaser.Target = Owner.CacheTrans;
        }
		_effectInstances.Add(effect);

		return effect;
	}

	public EffectBase ActivateEffect(string effectPath, bool autodestruct = false)
	{
		return ActivateEffect(effectPath, DefaultEffectPosition, autodestruct);
	}

	/// <summary>
	/// The cast is direct: a created effect that is not a T throws InvalidCastException, while a
	/// null result stays null.
	/// </summary>
	public T ActivateEffect<T>(string effectPath, Vector3 position, bool autodestruct = false) where T : EffectBase
	{
		return (T)ActivateEffect(effectPath, position, autodestruct);
	}

	public T ActivateEffect<T>(string effectPath, bool autodestruct = false) where T : EffectBase
	{
		return ActivateEffect<T>(effectPath, DefaultEffectPosition, autodestruct);
	}

	public YieldInstruction ActivateEffectOneShot(string effectPath, Vector3 position, Transform parent, float scale)
	{
        // Auto-destructs after its maximum duration. The WaitForSeconds returned below uses the
        // same duration, so a coroutine that yields it resumes when the effect ends.
        var effect = ActivateEffect(effectPath, position, autodestruct: true);
        // A null return lets a yielding coroutine continue on the next frame without waiting.
        if (effect == null) {
            return null;
        }

		// Assigning transform.parent keeps the world pose, so the effect stays where it was
		// created and only follows the parent afterwards.
		if (parent != null)
		{
			effect.transform.parent = parent;
		}

        // Multiplies the existing local scale, so 1 leaves it unchanged and 2 doubles it. This
        // happens after reparenting, so it is relative to the new parent.
        effect.transform.localScale *= scale;
        return new WaitForSeconds(effect.GetMaxDuration());
	}

	/// <summary>
	/// Same as the overload above, but with no reparenting and no scaling.
	/// </summary>
	public YieldInstruction ActivateEffectOneShot(string effectPath, Vector3 position)
	{
        var effect = ActivateEffect(effectPath, position, autodestruct : true);
        if (effect == null){
            return null;
        }
        return new WaitForSeconds(effect.GetMaxDuration());
	}

	public YieldInstruction ActivateEffectOneShot(string effectPath)
	{
		return ActivateEffectOneShot(effectPath, DefaultEffectPosition);
	}

    public EffectBase[] ActivateEffects(params string[] effectPaths)
    {
        // The array has one entry per path, in the same order, with null wherever creation failed.
        // Nothing auto-destructs, so the caller must deactivate each entry.
        return effectPaths.Select(path => ActivateEffect(path, autodestruct : false)).ToArray();
    }

    public void DeactivateEffect(EffectBase effect)
    {
        // Unity null check. A destroyed effect returns here before the list removal below.
        if (!effect) {
            return;
        }

        // The manager may already be gone during teardown; in that case the effect is only dropped
        // from the list.
        if (EffectManager.I) {
            EffectManager.I.DestroyEffect(effect);
        }

        _effectInstances.Remove(effect);
    }

    public void DeactivateEffects(IEnumerable<EffectBase> effects)
	{
		foreach(var e in effects) DeactivateEffect(e);
	}

	public void ClearEffects()
	{
        // Iterates over a snapshot copy because DeactivateEffect removes entries from
        // _effectInstances during the loop.
        foreach (var effect in _effectInstances.ToArray())
        {
            // Destroyed entries are skipped here; the Clear below drops them.
            if (effect) DeactivateEffect(effect);
        }

        _effectInstances.Clear();
	}

    public virtual void OnCharacterAttacked(CharacterBase attacker, int attackNumber)
    {
    }

    public virtual void OnCharacterDamage(CharacterBase target, int damage)
    {
    }

    /// <summary>
    /// The default reaction to the character's death runs the DieEffect hook, which is empty here.
    /// </summary>
    public virtual void OnCharacterDie(CharacterBase target)
    {
        DieEffect();
    }

    public YieldInstruction ActivateSkillBarrierIdleEffect(Vector3 position, Transform parent = null, float scale = 1f)
    {
        // Only one idle effect at a time. Every path returns null, so callers have nothing to wait
        // on.
        if (skillBarrierIdle != null) {
            return null;
        }
        var idle = ActivateEffect(Parameter.Common_SkillBarrier_Idle, position, false);
        if (idle != null) {
            idle.transform.parent = parent;
            idle.transform.localScale *= scale;

            // 自動エフェクト削除を有効にする.
            idle.EnableAutoDestroy = true;
            // This instance keeps auto-destroy on with a LifeTime of 3, unlike the disabled
            // default that ActivateEffect sets.
            idle.LifeTime = 3f;
        }

        // Stored even when creation failed, leaving null, so the next call tries again.
        skillBarrierIdle = idle;
        return null;
    }

    public void DeactivateSkillBarrierIdleEffect()
    {
        // Destroys the idle effect only once IsStop reports it stopped; otherwise the reference is
        // kept and the call does nothing.
        if ((skillBarrierIdle != null) && skillBarrierIdle.IsStop()) {
            EffectManager.I.DestroyEffect(skillBarrierIdle);
            skillBarrierIdle = null;
        }
    }

    public YieldInstruction ActivateSkillBarrierStartEffect(bool isStart, Vector3 position, Transform parent = null, float scale = 1f)
    {
        // isStart picks the start one-shot, and false picks the end one-shot; both use the given
        // position, parent and scale.
        if (isStart) {
            return ActivateEffectOneShot(Parameter.Common_SkillBarrier_Start, position, parent, scale);
        } else {
            return ActivateEffectOneShot(Parameter.Common_SkillBarrier_End, position, parent, scale);
        }
    }

    public YieldInstruction ActivateCountDownDeathEffect(int remainTurn, Vector3 position, Transform parent = null, float scale = 1f)
    {
        // The effect number is remainTurn + 1, so 0 plays CountDownDeath_1 and 6 plays
        // CountDownDeath_7. Any other value, negative or 7 and up, plays a Loop one-shot.
        switch (remainTurn) {
        case 0:     return ActivateEffectOneShot(Parameter.Common_CountDownDeath_1, position, parent, scale);
        case 1:     return ActivateEffectOneShot(Parameter.Common_CountDownDeath_2, position, parent, scale);
        case 2:     return ActivateEffectOneShot(Parameter.Common_CountDownDeath_3, position, parent, scale);
        case 3:     return ActivateEffectOneShot(Parameter.Common_CountDownDeath_4, position, parent, scale);
        case 4:     return ActivateEffectOneShot(Parameter.Common_CountDownDeath_5, position, parent, scale);
        case 5:     return ActivateEffectOneShot(Parameter.Common_CountDownDeath_6, position, parent, scale);
        case 6:     return ActivateEffectOneShot(Parameter.Common_CountDownDeath_7, position, parent, scale);
        default:    return ActivateEffectOneShot(Parameter.Common_CountDownDeath_Loop, position, parent, scale);
        }
    }

    public YieldInstruction ActivateCountDownDeathStartEffect(bool isStart, Vector3 position, Transform parent = null, float scale = 1f)
    {
        // isStart picks the Start path, otherwise Invoke. The effect is not auto-destructed and
        // not stored in a field, and null is always returned.
        var effect = ActivateEffect(isStart ? Parameter.Common_CountDownDeath_Start : Parameter.Common_CountDownDeath_Invoke, position, false);
        if (effect != null) {
            effect.transform.parent = parent;
            effect.transform.localScale *= scale;
        }

        return null;
    }

    public YieldInstruction ActivateCountDownDeathBuffEffect(Vector3 position, Transform parent = null, float scale = 1f)
    {
        // Only one countdown loop at a time. The loop is not auto-destructed;
        // DeactivateCountDownDeathBuffEffect ends it.
        if (countDownDeathBuff != null) {
            return null;
        }

        var buff = ActivateEffect(Parameter.Common_CountDownDeath_Loop, position, false);
        if (buff != null) {
            buff.transform.parent = parent;
            buff.transform.localScale *= scale;
        }

        // Stored even when null, so a failed creation does not block a later attempt.
        countDownDeathBuff = buff;
        return null;
    }

    public void DeactivateCountDownDeathBuffEffect()
    {
        // The reference is cleared even when the manager no longer exists, so a later activation
        // can start a fresh loop.
        if (countDownDeathBuff != null) {
            if (EffectManager.I != null) {
                EffectManager.I.DestroyEffect(countDownDeathBuff);
            }

            countDownDeathBuff = null;
        }
    }

    public YieldInstruction ActivateFrozenEffect(bool toFreeze, Vector3 position, Transform parent = null, float scale = 1f)
    {
        // toFreeze picks the Frozen one-shot, otherwise the DeFrozen one-shot.
        if (toFreeze) {
            return ActivateEffectOneShot(Parameter.Common_Frozen, position, parent, scale);
        } else {
            return ActivateEffectOneShot(Parameter.Common_DeFrozen, position, parent, scale);
        }
    }

    public YieldInstruction ReduceStatusDamageEffect(REDUCED_PARAM_TYPE type, Vector3 position, Transform parent = null, float scale = 1f)
    {
        // A type outside ATK, DEF, MOV and SPD spawns nothing and returns null.
        switch (type) {
        case REDUCED_PARAM_TYPE.ATK:    return ActivateEffectOneShot(Parameter.Common_ReduceAtk, position, parent, scale);
        case REDUCED_PARAM_TYPE.DEF:    return ActivateEffectOneShot(Parameter.Common_ReduceDef, position, parent, scale);
        case REDUCED_PARAM_TYPE.MOV:    return ActivateEffectOneShot(Parameter.Common_ReduceMov, position, parent, scale);
        case REDUCED_PARAM_TYPE.SPD:    return ActivateEffectOneShot(Parameter.Common_ReduceSpd, position, parent, scale);
        default:
            return null;
        }
    }

    public YieldInstruction ReduceStatusTextEffect(REDUCED_PARAM_TYPE type, Vector3 position, Transform parent = null, float scale = 1f)
    {
        // Same mapping as ReduceStatusDamageEffect but with the text variants of each path;
        // unlisted types return null.
        switch (type) {
        case REDUCED_PARAM_TYPE.ATK:    return ActivateEffectOneShot(Parameter.Common_ReduceAtk_Text, position, parent, scale);
        case REDUCED_PARAM_TYPE.DEF:    return ActivateEffectOneShot(Parameter.Common_ReduceDef_Text, position, parent, scale);
        case REDUCED_PARAM_TYPE.MOV:    return ActivateEffectOneShot(Parameter.Common_ReduceMov_Text, position, parent, scale);
        case REDUCED_PARAM_TYPE.SPD:    return ActivateEffectOneShot(Parameter.Common_ReduceSpd_Text, position, parent, scale);
        default:
            return null;
        }
    }

    public YieldInstruction ReduceStatusDamageEffect(REDUCED_PARAM_TYPE type, Transform parent = null)
    {
        // Uses the default position and a scale of 1, and reparents only when a parent is given.
        switch (type) {
        case REDUCED_PARAM_TYPE.ATK:    return ActivateEffectOneShot(Parameter.Common_ReduceAtk, DefaultEffectPosition, parent, 1f);
        case REDUCED_PARAM_TYPE.DEF:    return ActivateEffectOneShot(Parameter.Common_ReduceDef, DefaultEffectPosition, parent, 1f);
        case REDUCED_PARAM_TYPE.MOV:    return ActivateEffectOneShot(Parameter.Common_ReduceMov, DefaultEffectPosition, parent, 1f);
        case REDUCED_PARAM_TYPE.SPD:    return ActivateEffectOneShot(Parameter.Common_ReduceSpd, DefaultEffectPosition, parent, 1f);
        default:                        return null;
        }
    }

    public YieldInstruction PoisonDamageEffect(POISON_DAMAGE_TYPE type)
    {
        // Only DEADLY_POISON has its own effect; PERCENT and every other value share the normal
        // poison damage effect.
        switch (type) {
        case POISON_DAMAGE_TYPE.PERCENT:        return ActivateEffectOneShot(Parameter.Common_PoisonDamage);
        case POISON_DAMAGE_TYPE.DEADLY_POISON:  return ActivateEffectOneShot(Parameter.Common_DeadlyPoisonDamage);
        default:                                return ActivateEffectOneShot(Parameter.Common_PoisonDamage);
        }
    }

    public YieldInstruction FireDamageEffect()
    {
        // One-shot at the default position, auto-destructed after its maximum duration.
        return ActivateEffectOneShot(Parameter.Common_FireDamage);
    }

    /// <summary>
    /// スキル用のエフェクトを再生.
    /// </summary>
    /// <param name="effect_type">効果の種類.</param>
    public void PlayPassiveSkillEffect(PASSIVE_EFFECT_TYPE effect_type, bool chase = true)
    {
        // Throws KeyNotFoundException for a PASSIVE_EFFECT_TYPE not registered in Init, and fails
        // the same way if Init has not run. A null result plays nothing, like the other
        // CreateEffect calls.
        EffectBase effect = EffectManager.I.CreateEffect(_skillEffects[effect_type], Owner.CacheTrans.position);
        if (effect == null) {
            return;
        }
        // With chase on, the effect is parented to the owner's transform so it follows the
        // character, and ClearLocal is applied to it.
        if (chase == true)
        {
            Transform target = Owner.CacheTrans;
            effect.CacheTrans.parent = target;
            effect.ClearLocal();
        }
        float max_time = effect.GetMaxDuration();

        // Destroyed through the manager after its maximum duration, not through DeactivateEffect,
        // since it was never added to _effectInstances.
        AIUtil.InvokeAfterSeconds(Owner, () => { EffectManager.I.DestroyEffect(effect); }, max_time);
    }

    protected virtual void OnDestroy()
    {
        // Ends only the instances tracked in _effectInstances; effects already scheduled by the
        // direct CreateEffect calls rely on their own timers.
        ClearEffects();
    }

    protected virtual void DieEffect()
    {
    }

    #region バトル攻撃系エフェクト用パラメーター

    public virtual HitEffectOperation CreateHitEffectParameter()
    {
        // Default hit operation: the owner is the attacker and the path is Slime_Hit. Subclasses
        // override this to change either.
        HitEffectOperation operation = new HitEffectOperation();
        operation.Attacker = Owner;
        operation.EffectPath = Parameter.Slime_Hit;
        return operation;
    }

    #endregion

    #region 属性エフェクト
    public void PlayAttributeEffect(AttackAttributes attr, Vector3 pos, int resist)
    {
        EffectParameter param = EffectManager.I.EffectParam;
        string path = string.Empty;
        // Positive resist picks the resist effect. Otherwise the large check must come before the
        // middle one, since -60 satisfies both. Traces: -50 gives L, -30 gives M, -10 gives S.
        // Zero, or an attribute not listed, leaves path at its initial value.
        switch (attr) {
        case AttackAttributes.Fire:
            if (resist > 0) {
                path = param.Player_FireRegist;
            } else if (resist <= DAMAGED_RESIST_THRESHOLD_LARGE) {
                path = param.Player_FireAtatck_L;
            } else if (resist <= DAMAGED_RESIST_THRESHOLD_MIDDLE) {
                path = param.Player_FireAtatck_M;
            } else if (resist < 0) {
                path = param.Player_FireAtatck_S;
            }
            break;
        case AttackAttributes.Ice:
            if (resist > 0) {
                path = param.Player_IceRegist;
            } else if (resist <= DAMAGED_RESIST_THRESHOLD_LARGE) {
                path = param.Player_IceAttack_L;
            } else if (resist <= DAMAGED_RESIST_THRESHOLD_MIDDLE) {
                path = param.Player_IceAttack_M;
            } else if (resist < 0) {
                path = param.Player_IceAttack_S;
            }
            break;
        case AttackAttributes.Thunder:
            if (resist > 0) {
                path = param.Player_ThunderRegist;
            } else if (resist <= DAMAGED_RESIST_THRESHOLD_LARGE) {
                path = param.Player_ThunderAttack_L;
            } else if (resist <= DAMAGED_RESIST_THRESHOLD_MIDDLE) {
                path = param.Player_ThunderAttack_M;
            } else if (resist < 0) {
                path = param.Player_ThunderAttack_S;
            }
            break;
        case AttackAttributes.Wind:
            if (resist > 0) {
                path = param.Player_WindRegist;
            } else if (resist <= DAMAGED_RESIST_THRESHOLD_LARGE) {
                path = param.Player_WindAttack_L;
            } else if (resist <= DAMAGED_RESIST_THRESHOLD_MIDDLE) {
                path = param.Player_WindAttack_M;
            } else if (resist < 0) {
                path = param.Player_WindAttack_S;
            }
            break;
        case AttackAttributes.Shine:
            if (resist > 0) {
                path = param.Player_ShineRegist;
            } else if (resist <= DAMAGED_RESIST_THRESHOLD_LARGE) {
                path = param.Player_ShineAttack_L;
            } else if (resist <= DAMAGED_RESIST_THRESHOLD_MIDDLE) {
                path = param.Player_ShineAttack_M;
            } else if (resist < 0) {
                path = param.Player_ShineAttack_S;
            }
            break;
        case AttackAttributes.Dark:
            if (resist > 0) {
                path = param.Player_DarkRegist;
            } else if (resist <= DAMAGED_RESIST_THRESHOLD_LARGE) {
                path = param.Player_DarkAttack_L;
            } else if (resist <= DAMAGED_RESIST_THRESHOLD_MIDDLE) {
                path = param.Player_DarkAttack_M;
            } else if (resist < 0) {
                path = param.Player_DarkAttack_S;
            }
            break;
        }

        // Created at pos with no parent, so it stays in world space.
        EffectBase effect = EffectManager.I.CreateEffect(path, pos);
        if (effect == null) {
            return;
        }
        // Despite its name, effect_scale holds the maximum duration in seconds, used as the
        // destroy delay.
        float effect_scale = effect.GetMaxDuration();

        AIUtil.InvokeAfterSeconds(Owner, () => { EffectManager.I.DestroyEffect(effect); }, effect_scale);
    }

    public void PlayAttributeShellEffect(AttackAttributes attr, CharacterBase target, int resist)
    {
        EffectParameter param = EffectManager.I.EffectParam;
        string path = string.Empty;
        // Negative resist returns without any effect. Zero and positive values play the resist
        // effect of the attribute.
        if (resist < 0) {
            return;
        }
        switch (attr) {
        case AttackAttributes.Fire:
            path = param.Player_FireRegist;
            break;
        case AttackAttributes.Ice:
            path = param.Player_IceRegist;
            break;
        case AttackAttributes.Thunder:
            path = param.Player_ThunderRegist;
            break;
        case AttackAttributes.Wind:
            path = param.Player_WindRegist;
            break;
        case AttackAttributes.Shine:
            path = param.Player_ShineRegist;
            break;
        case AttackAttributes.Dark:
            path = param.Player_DarkRegist;
            break;
        }

        EffectBase effect = EffectManager.I.CreateEffect(path, target.CacheTrans.position);
        if (effect == null) {
            return;
        }
        // Parented to the target so the shell follows it. The timer that destroys it runs on
        // Owner.
        effect.transform.parent = target.transform;
        float effect_scale = effect.GetMaxDuration();

        AIUtil.InvokeAfterSeconds(Owner, () => { EffectManager.I.DestroyEffect(effect); }, effect_scale);
    }
    #endregion

    #region 防御系計エフェクト

    /// <summary>
    /// 防御エフェクトを再生.
    /// </summary>
    /// <param name="target">対象.</param>
    public void PlayDefenseEffect(CharacterBase target)
    {
        // Spawned at the target and parented to its cached transform, with ClearLocal applied,
        // then destroyed after its maximum duration on a timer run by Owner.
        EffectBase effect = EffectManager.I.CreateEffect(Parameter.Common_DefenseUP, target.CacheTrans.position);
        if (effect == null) {
            return;
        }
        effect.CacheTrans.parent = target.CacheTrans;
        effect.CacheTrans.ClearLocal();
        float max_time = effect.GetMaxDuration();

        AIUtil.InvokeAfterSeconds(Owner, () => { EffectManager.I.DestroyEffect(effect); }, max_time);
    }
    #endregion

}
