/*
 * Runs a timed death on the owning character. MakeCountDown arms it with a type and turn count,
 * unless the owner is dead, immune or already counting. Each OnTurnMain lowers the count and plays
 * tick effects. When the count runs out, the owner takes immediate-death damage and its turn is
 * finished, at once in coop and after chained delays otherwise. ClearCountDown resets the
 * countdown and is called on death, on ClearStatus and whenever immunity is set. ForceKill applies
 * the death damage at once during the final turn or while the delayed kill is pending.
 */
using UnityEngine;

/// <summary>時限式即死するステータス</summary>
[RestorableClass]
public class CountDownDeathStatus : BadStatusBase,
                                    ITurnMainHandler,
                                    ICharacterStatusObserver,
                                    IRestorationHandler
{
    /// <summary>
    /// Filled in Awake from the CharacterBase on the same GameObject; most methods use it without a
    /// null check.
    /// </summary>
    private CharacterBase owner;		/// 対象

    [RestoreField("cdd_type")]
    protected COUNT_DOWN_DEATH_TYPE deathType;						/// 即死のタイプ
    [RestoreField("cdd_turn_count")]
    protected int countDownTurn = 0;								/// デクリメントされてくターン数
    [RestoreField("cdd_count_enable")]
    protected bool isCountDownEnable = false;						/// 発動中か
    [RestoreField("cdd_invoking")]
    protected bool isInvoking = false;								/// 即死中か

    /// <summary>
    /// Runs after the RestoreField fields are reloaded, so the buff effect is shown or hidden to
    /// match the restored countdown.
    /// </summary>
    public void OnRestored()
    {
        UpdateEffect();
    }

    /// <summary>即死のタイプ</summary>
    public COUNT_DOWN_DEATH_TYPE DeathType
    {
        get
        {
            return deathType;
        }
        set
        {
            deathType = value;
        }
    }
    /// <summary>ターン数</summary>
    public int CountDownTurn
    {
        get
        {
            return countDownTurn;
        }
        set
        {
            countDownTurn = value;
        }
    }
    /// <summary>発動中か</summary>
    public bool IsCountDownEnable
    {
        get
        {
            return isCountDownEnable;
        }
        set
        {
            isCountDownEnable = value;
        }
    }
    /// <summary>即死中か</summary>
    public bool IsInvoking
    {
        get
        {
            return isInvoking;
        }
        set
        {
            isInvoking = value;
        }
    }


    /// <summary>
    /// Unlike the countdown fields, this carries no RestoreField attribute.
    /// </summary>
    bool _immuneToCountDownDeath = false;
    public bool IsImmuneToCountDownDeath
    {
        get
        {
            return _immuneToCountDownDeath;
        }
        set
        {
            _immuneToCountDownDeath = value;
            // Setting immunity either way also stops any running countdown.
            ClearCountDown ();
        }
    }

    /// <summary>デバフを食らってるか</summary>
    public bool IsCountDownDeathStatus
    {
        get
        {
            // Example: enabled with 2 turns left gives true; once the count reaches 0 this turns
            // false and IsCountDownDeathInvokeTurn turns true.
            return IsCountDownEnable && (CountDownTurn > 0);
        }
    }
    /// <summary>即死食らうか</summary>
    public bool IsCountDownDeathInvokeTurn
    {
        get
        {
            return IsCountDownEnable && (CountDownTurn == 0);
        }
    }

    public override bool IsCancelableOnDualSkill {
        get {
            return false;
        }
    }

    public override void ClearStatus ()
    {
        ClearCountDown ();
    }

    /// <summary>カウントダウン即死発動</summary>
    public void MakeCountDown(COUNT_DOWN_DEATH_TYPE type, int turnCount)
    {
        // A dead or immune owner gets no countdown, effect or sound.
        if (owner.IsDead) return;
        if (_immuneToCountDownDeath) return;
        // Already counting: only the start effect replays, and the existing type and remaining
        // turns are kept, so a second hit doesn't reset the timer.
        if (IsCountDownDeathStatus) {
            owner.Effect.ActivateCountDownDeathStartEffect(true, owner.transform.position, owner.transform, 1f);
        } else {
            DeathType = type;
            CountDownTurn = turnCount;
            IsCountDownEnable = true;
            IsInvoking = false;
            owner.Effect.ActivateCountDownDeathStartEffect(true, owner.transform.position, owner.transform, 1f);
            Sounds.I.PlaySkillSE(Sounds.I.SkillSE.Skill_CountDownDeath_Start);
            // The lasting buff effect appears 1.5 seconds after the start effect.
            UnityUtils.InvokeAfterSeconds(this, 1.5f, () => {
                owner.Effect.ActivateCountDownDeathBuffEffect(owner.transform.position, owner.transform, 1f);
            });

            // Only player-side characters add to the abnormal-state achievement count.
            if (!owner.IsEnemy) {
                BattleManager.I.achievementParams.AbnormalStateNum++;
            }

            Debug.Log("[CountDownDeath:r]Count Down Started");
        }
    }

    /// <summary>カウントダウン即死解除</summary>
    public void ClearCountDown()
    {
        // DeathType is left as it was; only the enable flag, count and invoking flag reset before
        // the buff effect is removed.
        IsCountDownEnable = false;
        CountDownTurn = 0;
        IsInvoking = false;

        owner.Effect.DeactivateCountDownDeathBuffEffect();
    }

    /// <summary>ターン開始時のフック</summary>
    public void OnTurnMain()
    {
        if (IsCountDownEnable) {
            // 毎ターンカウントダウン
            CountDownTurn--;
            Debug.Log("[CountDownDeath:r]Remains->" + CountDownTurn);

            // Example: a count of 3 shows 2, then 1, and the third turn reaches 0 and takes the
            // else branch. A count that starts at 0 goes below 0 and also takes the else branch.
            if(CountDownTurn > 0) {
                owner.Effect.ActivateCountDownDeathEffect(CountDownTurn, owner.transform.position, owner.transform, 1f);
                Sounds.I.PlaySkillSE(Sounds.I.SkillSE.Skill_CountDownDeath_Tick);
                UnityUtils.InvokeAfterSeconds(this, 1.5f, () => {
                    owner.Effect.ActivateCountDownDeathBuffEffect(owner.transform.position, owner.transform, 1f);
                });

                // 0になるまでは同じ
                if(owner.Status.IsDie)
                {
                    // If the owner's status already reports dying, it is set to wait and its turn
                    // is finished here.
                    owner.State.Change(Logic_Character_State.STATE.WAIT, true);
                    owner.Operator.ExecuteOperations(new FinishTurnOperation());
                }
                
            } else {
                // Set before the damage so ForceKill can still kill while the delayed calls are
                // pending.
                IsInvoking = true;
                // CounterDamage returns early on DISABLE_COUNTER, so this kill never triggers a
                // counterattack.
                var flags = DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE
                    | DAMAGE_FLAGS.DONT_SHOW_DAMAGE
                    | DAMAGE_FLAGS.NO_RANDOM
                    | DAMAGE_FLAGS.DISABLE_COUNTER
                    | DAMAGE_FLAGS.DISABLE_DONT_DIE;
                
                owner.Effect.ActivateCountDownDeathEffect(0, owner.transform.position, owner.transform, 1f);
                Sounds.I.PlaySkillSE(Sounds.I.SkillSE.Skill_CountDownDeath_Tick);

                // In coop the effect, damage and turn finish all run in the same call with no
                // delays.
                if (CoopManager.I.IsCoop) {
                    owner.Effect.ActivateCountDownDeathStartEffect(false, owner.transform.position, owner.transform, 1f);
                    Sounds.I.PlaySkillSE(Sounds.I.SkillSE.Skill_CountDownDeath_Invoke);
                    owner.State.Change(Logic_Character_State.STATE.DAMAGE, true);
                    owner.Status.ImmediateDeathDamage(flags);
                    IsInvoking = false;
                    owner.Operator.ExecuteOperations(new FinishTurnOperation());
                } 
                else {
                    // Outside coop, measured from the tick: start effect and damage state at 1.3
                    // s, invoke sound at 2.3 s, death damage and turn finish at 3.9 s.
                    UnityUtils.InvokeAfterSeconds(this, 1.3f, () => {
                        owner.Effect.ActivateCountDownDeathStartEffect(false, owner.transform.position, owner.transform, 1f);
                        UnityUtils.InvokeAfterSeconds(this, 1f, () => {
                            Sounds.I.PlaySkillSE(Sounds.I.SkillSE.Skill_CountDownDeath_Invoke);
                        });
                        
                        owner.State.Change(Logic_Character_State.STATE.DAMAGE, true);
                        UnityUtils.InvokeAfterSeconds(this, 2.6f, () => {
                            owner.Status.ImmediateDeathDamage(flags);
                            // Cleared only after the damage lands, so the whole delayed window
                            // counts as invoking.
                            IsInvoking = false;
                            owner.Operator.ExecuteOperations(new FinishTurnOperation());
                        });
                    });
                }
            }
        }
    }

    public void OnCharacterAttacked(CharacterBase attacker, int attackNumber)
    {
    }

    public void OnCharacterDamage(CharacterBase target, int damage)
    {
    }

    public void OnCharacterDie(CharacterBase target)
    {
        // Clears the countdown whatever target is passed.
        ClearCountDown();
    }

    /*
     * ゲームオーバー時用
     * 即死中の場合は即死ダメ
     * 即死食らっていた場合は死にます
     */
    public void ForceKill()
    {
        // Covers both the final turn (count 0) and the window while delayed damage is pending
        // (IsInvoking).
        if (IsCountDownDeathInvokeTurn || IsInvoking)
        {
            // Stops coroutines on this component before the damage is dealt directly.
            StopAllCoroutines();
            var flags = DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE
                | DAMAGE_FLAGS.DONT_SHOW_DAMAGE
                | DAMAGE_FLAGS.NO_RANDOM
                | DAMAGE_FLAGS.DISABLE_COUNTER
                | DAMAGE_FLAGS.DISABLE_DONT_DIE;

            owner.Status.ImmediateDeathDamage(flags);
        }
    }

    private void Awake()
    {
        owner = GetComponent<CharacterBase>();
        isCountDownEnable = false;
    }

    private void OnEnable ()
    {
        UpdateEffect ();
    }
    /// <summary>
    /// When the GameObject is deactivated, activeInHierarchy is already false here, so the buff
    /// effect is hidden.
    /// </summary>
    private void OnDisable ()
    {
        UpdateEffect ();
    }
    /// <summary>
    /// Shows the buff effect only while counting and active in the hierarchy; does nothing if the
    /// owner has no Effect.
    /// </summary>
    private void UpdateEffect ()
    {
        var effect = owner.Effect;
        if (effect != null) {
            if (IsCountDownDeathStatus && gameObject.activeInHierarchy) {
                owner.Effect.ActivateCountDownDeathBuffEffect(owner.transform.position, owner.transform, 1f);
            } else {
                owner.Effect.DeactivateCountDownDeathBuffEffect();
            }
        }
    }
}
