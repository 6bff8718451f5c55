/*
 * Freezes its character. MakeFrozen stops the animator at once and records type, damage rate and
 * turn count; after 0.7 s it shows the frozen effect and swaps in frozen shaders. While frozen,
 * OnCharacterDamageMultiply returns FrozenDamageRate for any attacker, and OnCharacterDamage deals
 * extra direct damage when the attacker is an enemy. A thaw chance grows each turn start and is
 * rolled at each turn start and each hit, but only non-enemy characters thaw by chance.
 * ClearFrozen restarts the animator and restores shaders; OnRestored and Setup rebuild the frozen
 * visuals from the restored fields.
 */
using UnityEngine;

[RestorableClass]
public class FrozenStatus : BadStatusBase, ITurnStartHandler, ICharacterDamageHandler, ICharacterDeathHandler, ICharacterDamageMultiplyHandler, IRestorationHandler
{
    /// <summary>
    /// Thaw chance in percent, used both as the start value and as the gain per turn start.
    /// Example: 12.5 becomes 25 at the first turn start and reaches the cap of 100 after 7 turn
    /// starts.
    /// </summary>
    const float CANCEL_RATE_PER_TURN = 12.5f;
    
    /// <summary>
    /// Set in Awake from the CharacterBase on the same GameObject.
    /// </summary>
    private CharacterBase _owner;

    [RestoreField("frozen_turn_count")]
    protected int _frozenTurnCount;
    [RestoreField("frozen_type")]
    protected FROZEN_TYPE _frozenType;
    [RestoreField("frozen_damage_rate")]
    protected float _frozenDamageRate;
    [RestoreField("frozen_cancel_rate")]
    protected float _frozenCancelRate;

    /// <summary>
    /// Refreshes the effect first, then Setup stops the animator and sets shaders if the restored
    /// count is at least 1.
    /// </summary>
    public void OnRestored()
    {
        UpdateEffect();
        Setup();
    }

    public int FrozenTurnCount
    {
        get { return _frozenTurnCount; }
        // Going through this setter also starts or ends the frozen effect.
        set { _frozenTurnCount = value; UpdateEffect (); }
    }
    public FROZEN_TYPE FrozenType
    {
        get { return _frozenType; }
        private set { _frozenType = value; }
    }
    public float FrozenDamageRate
    {
        get { return _frozenDamageRate; }
        set { _frozenDamageRate = value; }
    }
    public float FrozenCancelRate
    {
        get { return _frozenCancelRate; }
        set { _frozenCancelRate = value; }
    }

    bool _immuneToFrozen = false;
    public bool IsImmuneToFrozen
    {
        get { return _immuneToFrozen; }
        set {
            _immuneToFrozen = value;
            // Setting immunity either way zeroes the count, ending the freeze, and refreshes the
            // effect.
            _frozenTurnCount = 0;
            UpdateEffect (); }
    }

    public bool IsFrozen
    {
        // Frozen means one or more turns remain.
        get { return _frozenTurnCount >= 1; }
    }

    public override bool IsCancelableOnDualSkill {
        get {
            // Unlike the base class, a dual skill may cancel freezing.
            return true;
        }
    }

    public override void ClearStatus ()
    {
        ClearFrozen ();
    }

    public void MakeFrozen(FROZEN_TYPE type, float damageRate, int turnCount)
    {
        if (_owner.IsDead) return;
        
        if (_immuneToFrozen) return;
        // A second freeze while frozen is ignored; the first type, rate and count stay.
        if (IsFrozen) return;

        // The animator stops at once, while the effect and shaders wait for the delay.
        _owner.CacheAnimator.speed = 0;
        FrozenType = type;
        FrozenDamageRate = damageRate;
        FrozenTurnCount = turnCount;
        FrozenCancelRate = CANCEL_RATE_PER_TURN;

        if(! _owner.IsEnemy) {
            BattleManager.I.achievementParams.AbnormalStateNum++;
        }
        
        // An enemy with an HPRing child uses 0.75 of the ring's x scale, never below 1. Example:
        // ring scale 2 gives 1.5.
        float scale = 1f;
        if(_owner.IsEnemy)
        {
            var ring = _owner.GetComponentInChildren<HPRing>();
            if(ring != null) scale = Mathf.Max(scale, ring.gameObject.transform.localScale.x * 0.75f);
        }

        UnityUtils.InvokeAfterSeconds(this, 0.7f, () => {
            // If the freeze was cleared during the 0.7 s wait, no effect, sound or shader is
            // applied.
            if (!IsFrozen) return;
            _owner.Effect.ActivateFrozenEffect(true, _owner.CacheTrans.position, _owner.CacheTrans, scale);
            Sounds.I.PlaySkillSE(Sounds.I.SkillSE.Skill_Frozen);
            SetOwnerShader();
        });
    }

    private void SetOwnerShader()
    {
        var player = _owner.GetComponent<Player>();
        // Only a Player with a CharacterGenerator gets shader swaps on body, head and weapon;
        // other characters keep their materials.
        if(player != null && player.CharacterGenerator != null)
        {
            var renderers = player.CharacterGenerator.SkeletonClone.GetComponentsInChildren<Renderer>();
            CharacterModelUtil.ReplaceFrozenShader(player.Parameter.BodyPath, renderers, false);
            CharacterModelUtil.ReplaceFrozenShader(player.Parameter.HeadPath, renderers, false);
            CharacterModelUtil.ReplaceFrozenShader(player.Parameter.WeaponParam.Name, renderers, false);
        }
    }
    
    private void ResetOwnerShader()
    {
        var player = _owner.GetComponent<Player>();
        if(player != null && player.CharacterGenerator != null)
        {
            var renderers = player.CharacterGenerator.SkeletonClone.GetComponentsInChildren<Renderer>();
            // 希少アイテムの場合は塗りなおさないと、希少状態が解除される
            CharacterModelUtil.CheckAndSetRarefyShader(player.Parameter.BodyPath, renderers, false);
            CharacterModelUtil.CheckAndSetRarefyShader(player.Parameter.HeadPath, renderers, false);
            CharacterModelUtil.CheckAndSetRarefyShader(player.Parameter.WeaponParam.Name, renderers, false);
        }
    }
    
    public void ClearFrozen()
    {
        // The property setter ends the frozen effect; the thaw chance drops to 0 and the animator
        // runs at normal speed again.
        FrozenTurnCount = 0;
        FrozenCancelRate = 0;
        _owner.CacheAnimator.speed = 1;
        
        ResetOwnerShader();
    }

    public void ClearFrozen(bool clear)
    {
        // Plays the thaw effect and sound only when clear is true; false does nothing at all.
        if(clear)
        {
            ClearFrozen();
            if (_owner.Effect == null) return;
            _owner.Effect.ActivateFrozenEffect(false, _owner.CacheTrans.position , null, 1f);
            Sounds.I.PlaySkillSE(Sounds.I.SkillSE.Skill_Frozen);
        }
    }

    public void OnTurnStart()
    {
        if (IsFrozen)
        {
            // Raised before the roll, so the first turn start already rolls at 25%.
            FrozenCancelRate = Mathf.Clamp(FrozenCancelRate + CANCEL_RATE_PER_TURN, 0, 100);
            // Stops the animator again in case something restarted it.
            if (IsFrozen && _owner.CacheAnimator.speed > 0)
            {
                _owner.CacheAnimator.speed = 0;
            }

            var lottery = new UnityRandomLottery();
            // A successful roll sends a clear operation through the owner's Operator instead of
            // clearing directly.
            if (lottery.TrueOrNot(FrozenCancelRate)
                && (_owner.PlayerType != PLAYER_TYPE.ENEMY))
            {
                Debug.Log("[FrozenStatus:b]Clear Target Frozen status on turn start");
                _owner.Operator.ExecuteOperations(new ClearFrozenStatusOperation { clear = true });
            }
        }
    }
    public void OnCharacterDamage(CharacterBase target, int damage, AttackAttributes attackAttributes, CharacterBase attacker = null, DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE)
    {
        if (IsFrozen)
        {
            // Example: rate 1.5 and 100 damage gives RoundToInt(150) − 100 = 50 extra damage. Only
            // enemy attackers cause it, while the thaw roll below follows any damage.
            if(attacker != null && attacker.IsEnemy) {
                // 氷結被ダメ
                int value = Mathf.RoundToInt(damage * FrozenDamageRate) - damage;
                DAMAGE_FLAGS df = DAMAGE_FLAGS.NO_RANDOM |
                    /* 反射も無効 */DAMAGE_FLAGS.DISABLE_REVENGE |
                    /* カウンターも無効 */DAMAGE_FLAGS.DISABLE_COUNTER;
                _owner.Status.DirectDamage(value, df, null);
            }
            

            var lottery = new UnityRandomLottery();
            if (lottery.TrueOrNot(FrozenCancelRate)
                && (_owner.PlayerType != PLAYER_TYPE.ENEMY))
            {
                Debug.Log("[FrozenStatus:b]Clear Target Frozen status from enemy");
                _owner.Operator.ExecuteOperations(new ClearFrozenStatusOperation { clear = true });
            }
        }
    }

    public float OnCharacterDamageMultiply(CharacterBase attacker, AttackAttributes attackAttributes, DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE)
    {
        // Any non-null attacker gets the multiplier; returning 1 leaves damage unchanged.
        if (IsFrozen && (attacker != null))
        {
            return FrozenDamageRate;
        }

        return 1;
    }

    public void OnCharacterDie(CharacterBase target)
    {
        if (IsFrozen)
            ClearFrozen();
    }

    public void Setup()
    {
        // Reapplies the stopped animator and frozen shaders without touching the effect.
        if(IsFrozen)
        {
            _owner.CacheAnimator.speed = 0f;
            SetOwnerShader();
        }
    }

    void Awake()
    {
        _owner = GetComponent<CharacterBase>();
    }

    void OnEnable ()
    {
        // Freezes the visuals again when re-enabled while the count is still at least 1.
        if (IsFrozen) {
            if (_owner.CacheAnimator != null) {
                _owner.CacheAnimator.speed = 0;
            }
            SetOwnerShader();
        }
        UpdateEffect ();
    }

    void OnDisable ()
    {
        UpdateEffect ();
        // Restores the visuals on disable but keeps the count, so OnEnable can freeze them again.
        if (IsFrozen && _owner.CacheAnimator != null) {
            _owner.CacheAnimator.speed = 1;
            ResetOwnerShader();
        }
    }

    private EffectSession GetEffect(Logic_Character_Effect effect)
    {
        return effect.FrozenEffect;
    }
    private void UpdateEffect ()
    {
        var effect = _owner.Effect;
        if (effect != null) {
            var eff = GetEffect (effect);
            if (eff != null) {
                // The effect runs only while frozen and active in the hierarchy, and its instance
                // is moved to the Player layer each time it begins.
                if(IsFrozen && gameObject.activeInHierarchy) {

                    eff.Begin();
                    eff.EffectInstance.gameObject.SetLayer(LayerMaskDef.Player);

                } else {
                    eff.End ();
                }
            }
        }
    }
}
