/*
 * Plays a player's turn when it is computer-controlled, by choosing one action at random from the
 * player's status and state. A controllable coop player may first swap with its reserve. Otherwise
 * a full skill gauge can start a solo sling skill, or a ready all-player sling skill can be
 * launched. Failing both, the player fires at the nearest opponent from ATTACK_HOLD, or ends the
 * turn in other states. Both sling skill paths start the SlingSkill coroutine, which keeps firing
 * for as long as the active skill state stays enabled.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// プレイヤーのCPUのスクリプト
/// </summary>
public class PlayerAI : MonoBehaviour, ICharacterAI
{
    private Player _owner;

    public void Play()
    {
        // Eaten, petrified or frozen players take no action here. Stun is not checked.
        if (_owner.Status.IsEatenByMonster || _owner.Status.IsPetrified || _owner.Status.IsFrozen)
        {
            return;
        }

        if (Singleton<CoopManager>.I.IsControllablePlayer(_owner.Id))
        {
            // The reserve is looked up through the coop change utility for this player's id.
            CharacterBase reservation = Singleton<BattleManager>.I.StageObjectManager.GetCharacter(
                Singleton<BattleManager>.I.ChangeUtil.GetReservePlayerIdForCoop(_owner.Id));

            // 交代先が生きていれば、HPに応じた確率で交代
            if (!reservation.IsDead)
            {
                // A weakened player swaps more often. Below 55% normalized HP the chance is 75%,
                // otherwise it is 20%. A swap ends this decision.
                if (_owner.Status.NormalizedHP < 0.55f)
                {
                    if (UnityEngine.Random.value < 0.75f)
                    {
                        Change();
                        return;
                    }
                }
                else
                {
                    if (UnityEngine.Random.value < 0.2f)
                    {
                        Change();
                        return;
                    }
                }
            }
        }

        // The solo skill needs the gauge to be at exactly 100, then passes a 60% roll.
        if (_owner.Status.SkillPoint == 100 && UnityEngine.Random.value < 0.6f)
        {
            var changeSkillModeOperation = new PlayerSlingSkillStartOperation();
            changeSkillModeOperation.SkillMode = PLAYER_SKILL_MODE.SLING_SKILL;
            _owner.Operator.ExecuteOperations(new Operation[]
            {
                changeSkillModeOperation
            });
            StartCoroutine(SlingSkill());
        }
        else if (Singleton<CoopManager>.I.IsCoop && AllSlingSkillManager.I.IsReadyForInvoke() && UnityEngine.Random.value < 0.7f)
        {
            AllSlingSkillManager.I.BeginAllSlingSkill(true);
            StartCoroutine(SlingSkill());
        }
        else if(_owner.State.Current == Logic_Character_State.STATE.ATTACK_HOLD)
        {
            // Fires after a one-second delay. If no opponent remains, it ends the turn instead of
            // shooting.
            UnityUtils.InvokeAfterSeconds(this, 1.0f, () =>
            {
                var target = StageObjectUtils.NearestOpponent(_owner);
                if (target == null)
                {
                    _owner.Operator.ExecuteOperations(new Operation[]
                    {
                        new CharacterStateOperation(),
                        new FinishTurnOperation()
                    });
                    return;
                }

                var direction = StageObjectUtils.DirectionForTarget(_owner, target);
                // -10～10 デグリーの誤差を生む
                var rad = UnityEngine.Random.Range(-10, 10) * Mathf.Deg2Rad;
                // Rotates the aim in the x-z plane. For example, direction (1,0,0) with -10
                // degrees becomes about (0.985, 0, -0.174).
                direction = new Vector3(
                    direction.x * Mathf.Cos(rad) + direction.z * -Mathf.Sin(rad), 
                    0.0f,
                    direction.x * Mathf.Sin(rad) + direction.z * Mathf.Cos(rad));

                _owner.Sling.ShootAutomatically(direction, 1.0f, 0.5f);
            });
        }
        else if (_owner.State.Current == Logic_Character_State.STATE.SLING_HOLD)
        {
            var state = _owner.ComponentCache.GetComponent<SoloSlingSkillState>();
            state.FinishImmidiately();
        }
        else if (_owner.State.Current == Logic_Character_State.STATE.ALL_SLING_SKILL)
        {
            // endTurn()は自動でCharacterにより呼ばれるので何もしない
        }
        else if (_owner.State.Current == Logic_Character_State.STATE.ATTACK_HOLD
            || _owner.State.Current == Logic_Character_State.STATE.ATTACK
            || _owner.State.Current == Logic_Character_State.STATE.ATTACK_MOVE
            || _owner.State.Current == Logic_Character_State.STATE.PLAYER_ATTACK_BLADE
            || _owner.State.Current == Logic_Character_State.STATE.PLAYER_ATTACK_LANCE
            || _owner.State.Current == Logic_Character_State.STATE.PLAYER_ATTACK_HAMMER
            || _owner.State.Current == Logic_Character_State.STATE.PLAYER_ATTACK_ROD
            || _owner.State.Current == Logic_Character_State.STATE.PLAYER_ATTACK_GLOVE
            || _owner.State.Current == Logic_Character_State.STATE.NONE)
        {
            // States not handled above reset the character state and finish the turn.
            _owner.Operator.ExecuteOperations(new Operation[]
            {
            new CharacterStateOperation(),
            new FinishTurnOperation()
            });
        }
    }

    /// <summary>
    /// Lets the all-player sling skill start firing for this AI when that skill is begun.
    /// </summary>
    public void OnStartAllSling()
    {
        StartCoroutine(SlingSkill());
    }

    private IEnumerator SlingSkill()
    {
        // Prefers the solo skill state when it is active, and falls back to the all-player state
        // otherwise.
        SlingSkillStateBase slingSkillState = _owner.ComponentCache.GetComponent<SoloSlingSkillState>();
        if (slingSkillState == null || slingSkillState.enabled == false)
        {
            slingSkillState = _owner.ComponentCache.GetComponent<AllSlingSkillState>();
        }

        // Shoots every half second while the state stays enabled. With no target it waits a
        // further half second before checking again.
        while (slingSkillState != null && slingSkillState.enabled)
        {
            yield return new WaitForSeconds(0.5f);

            // ターゲット選定
            var target = StageObjectUtils.NearestOpponent(_owner);
            if (target == null)
            {
                yield return new WaitForSeconds(0.5f);
                continue;
            }

            // ターゲットへの方向を算出
            var direction = StageObjectUtils.DirectionForTarget(_owner, target);

            // -10～10 デグリーの誤差を、ターゲットへの方向にプラス
            var rad = UnityEngine.Random.Range(-10, 10) * Mathf.Deg2Rad;
            direction = new Vector3(
                    direction.x * Mathf.Cos(rad) + direction.z * -Mathf.Sin(rad), 
                    0.0f,
                    direction.x * Mathf.Sin(rad) + direction.z * Mathf.Cos(rad));

            // ターゲットへ魔弾をぶつける
            _owner.Sling.ShootAutomatically(direction, 1.0f, 0.5f);
        }
    }

    // 交代
    private void Change()
    {
        // Swaps with the reserve, then puts the battle back into TURN_MAIN so the incoming player
        // gets a turn.
        Singleton<BattleManager>.I.ChangeUtil.Change(
            _owner.Id,
            Singleton<BattleManager>.I.ChangeUtil.GetReservePlayerIdForCoop(_owner.Id),
            true);
        Singleton<BattleManager>.I.ChangeState(BATTLE_STATE.TURN_MAIN);
    }

    private void Awake()
    {
        _owner = this.GetComponent<Player>(true);
    }
}
