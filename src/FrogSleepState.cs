/*
 * Puts the frog to sleep inside a bubble for a set number of turns and heals it while the bubble
 * holds. Each entry into the state counts one sleeping turn: the first entry creates the bubble,
 * its HP ring and the turn counter, and later entries count down. Every path ends through
 * RecoverAndExit, which heals while the bubble survives, switches state and finishes the turn.
 * DamageToBubble wears the bubble down, and losing it stops the healing. Dump, Restore and
 * OnRestored carry the counter across a save and rebuild the visuals.
 */
using STATE = Logic_Character_State.STATE;
using UnityEngine;
using System.Collections;
using System.Linq;
using System;

/// <summary>
/// カエルのSleepState
/// </summary>
[RestorableClass]
public partial class FrogSleepState : State<CharacterBase>, ICharacterStatusObserver, IRestorable
{
    /// <summary>
    /// バブルが残っているかどうか
    /// </summary>
    [RestoreField("frog_sleepbubble_flag")]
    protected bool _bubble;

    /// <summary>
    /// Created on the first sleeping turn or in OnRestored and cleared by DestroyBubble; null while
    /// no bubble is shown.
    /// </summary>
    private HPRing _bubbleHPRing;

    /// <summary>
    /// バブルのHP
    /// </summary>
    [RestoreField("frog_sleepbubble_hp")]
    protected int _bubbleHP;

    /// <summary>
    /// 残りの睡眠ターン数
    /// </summary>
    protected int? _remainingTurns;

    /// <summary>
    /// Restoreサンプル
    /// Restorableアトリビュートを付けたクラスで、Restoreするフィールドにはアトリビュートを追加して
    /// ここで普通にRestoreを実装する
    /// </summary>
    /// <param name="dict"></param>
    public void Restore(System.Collections.Generic.List<RestorationStruct> dict)
    {
        var t = this.transform;
        // Reads back the count that Dump wrote under the same key; a stored null restores as null,
        // so the next OnEnter starts a fresh sleep.
        var data = dict.Find(c => c.key == "frog_sleepbubble_turn");
        if (data != null)
        {
            _remainingTurns = (int?)data.obj;
        }
    }

    /// <summary>
    /// Dumpサンプル　境界回避系
    /// Hashtableに登録する場合は型に気をつける　後で気付くのがつらい
    /// </summary>
    public System.Collections.IDictionary Dump()
    {
        // _remainingTurns has no RestoreField attribute, so it travels through this dictionary
        // instead; the key is written even when there is no count.
        if (_remainingTurns.HasValue)
        {
            var dict = new Hashtable();
            dict.Add("frog_sleepbubble_turn", _remainingTurns.Value);
            return dict;
        }
        else
        {
            var dict = new Hashtable();
            dict.Add("frog_sleepbubble_turn", null);
            return dict;
        }
    }

    /// <summary>
    /// Rebuilds the visible side of a restored sleep: the bubble effect, the sleep animation and
    /// the HP ring. The ring is created only if it does not already exist, and it is scaled to the
    /// restored bubble HP.
    /// </summary>
    public void OnRestored()
    {
        // 眠っている
        if (_bubble)
        {
            Owner.Effect.BeginSleepingBubble();
            Owner.Animation.BeginSleep();

            if (_bubbleHPRing == null)
            {
                _bubbleHPRing = HPRing.Create(Owner.CacheTrans, Vector3.zero, 1f, Color.green);
                // シャボン内に基本形象作りため
                _bubbleHPRing.FitForCollider = false;
            }
            _bubbleHPRing.SetHP(_bubbleHP / (float)BubbleMaxHP);
        }
    }

    /// <summary>
    /// カエルのインスタンス
    /// </summary>
    public Frog Owner { get { return (Frog)base.Owner; } }

    /// <summary>
    /// 残りターン数
    /// なければnull
    /// </summary>
    public int? RemainingTurns { get { return _remainingTurns; } }

    /// <summary>
    /// バブルが残ってるかどうか
    /// </summary>
    public bool Bubble { get { return _bubble; } }

    /// <summary>
    /// バブルの最大HP
    /// </summary>
    public int BubbleMaxHP { get { return Mathf.RoundToInt(Owner.Status.MaxHP * 0.5f); } }

    /// <summary>
    /// Stateに入る
    /// </summary>
    public override void OnEnter()
    {
        Owner.FreezeRigidbody();
        Owner.StopRigidbody();

        // ターン数が入っている
        if (_remainingTurns != null)
        {
            // Trace: the first entry sets 2, the next entry lowers it to 1 and keeps sleeping, and
            // the one after lowers it to 0 and wakes the frog.
            _remainingTurns -= 1;
            if (_remainingTurns <= 0)
            {
                _remainingTurns = null;
                // The bubble is gone before RecoverAndExit runs, so the waking turn gives no heal.
                DestroyBubble();
                Owner.Effect.WakeUp();
                Owner.Animation.EndSleep();
                StartCoroutine(RecoverAndExit(STATE.WAIT));
            }
            else
            {
                StartCoroutine(RecoverAndExit(STATE.FROG_SLEEP_WAIT));   // 隔離状態に入る
            }
        }
        else
        {
            _remainingTurns = 2;
            _bubble = true;
            _bubbleHPRing = HPRing.Create(Owner.CacheTrans, Vector3.zero, 1f, Color.green);
            // シャボン内に基本形象作りため
            _bubbleHPRing.FitForCollider = false;
            Owner.Effect.BeginSleepingBubble();

            _bubbleHP = BubbleMaxHP;
            _bubbleHPRing.SetHP(1f);
            // RecoverAndExit starts only after the one-second sleep animation, so the first heal
            // comes after the frog has fallen asleep.
            StartCoroutine(PlaySleepAnimation(() =>
            {
                StartCoroutine(RecoverAndExit(STATE.FROG_SLEEP_WAIT));   // 隔離状態に入る
            }));
        }
    }

    /// <summary>
    /// 打撃を受けた時
    /// </summary>
    /// <param name="attacker">攻撃した</param>
    /// <param name="attackNumber">攻撃番号</param>
    public void OnCharacterAttacked(CharacterBase attacker, int attackNumber)
    {
        if (!_bubble)
        {
            // バブルが無い
            return;
        }
    }

    /// <summary>
    /// バブルにダメージを与える
    /// </summary>
    /// <param name="damage">ダメージ</param>
    public void DamageToBubble(CharacterBase attacker, int damage)
    {
        if (!_bubble)
        {
            // バブルが無い
            return;
        }

        // A lance hit breaks the bubble at once, whatever the damage. The remaining bubble HP is
        // shown as the damage and HP drops to 0. The counter is set to 1, so the next entry counts
        // down to 0 and wakes the frog.
        if (attacker is Player && (((Player)attacker).Parameter.WeaponParam.GetWeaponType() == WeaponParameter.TYPE.LANCE))
        {
            // ランスの弱点属性ステートを表示させる
            Owner.UI.EffectUIHelper.ShowWeaknessLabel(Owner);
            Owner.Status.ShowDamageUI(_bubbleHP, true, false);
            _bubbleHP = 0;
            _remainingTurns = 1;
        }
        else
        {
            // ダメージ量を表す
            Owner.Status.ShowDamageUI(damage, false, false);
            // Example: with a bubble max HP of 450, a hit of 100 leaves 350, and the ring shows
            // 350/450, about 0.78.
            _bubbleHP -= damage;
        }

        if (_bubbleHP <= 0)
        {
            _bubbleHP = 0;
            DestroyBubble();
        }

        // DestroyBubble has already removed the ring by now, so the ring is updated only while the
        // bubble still stands.
        if (_bubbleHPRing != null)
        {
            _bubbleHPRing.SetHP(_bubbleHP / (float)BubbleMaxHP);
        }
    }

    /// <summary>
    /// ダメージを与えたイベント　バフで使う
    /// </summary>
    /// <param name="target">与えた対象</param>
    /// <param name="damage">与えたダメージ量</param>
    public void OnCharacterDamage(CharacterBase target, int damage) { }

    /// <summary>
    /// 倒した時のイベント　バフで使う
    /// </summary>
    /// <param name="target">倒した対象</param>
    public void OnCharacterDie(CharacterBase target) { }



    /// <summary>
    /// 寝ているバブルを壊す
    /// </summary>
    private void DestroyBubble()
    {
        // Each part is checked before teardown, so calling this with no bubble left only clears
        // the flag.
        if (_bubbleHPRing)
        {
            UnityEngine.Object.Destroy(_bubbleHPRing.gameObject);
            _bubbleHPRing = null;
        }

        if (Owner.Effect.SleepingBubbleExists)
        {
            Owner.Effect.EndSleepingBubble();
        }
        _bubble = false;
    }

    /// <summary>
    /// Plays the frog's falling-asleep motion, then calls onComplete once it has had its time.
    /// </summary>
    private IEnumerator PlaySleepAnimation(Action onComplete)
    {
        Owner.Animation.BeginSleep();
        yield return new WaitForSeconds(1f);
        onComplete();
    }

    /// <summary>
    /// 隔離状態で回復して次の状態に進むステート
    /// 親隔離状態でReturnを使ってしまうと次の状態の宣言を行う暇もなくReturnしてしまうことになるので確認
    /// </summary>
    /// <param name="nextState">次に入る状態</param>
    private IEnumerator RecoverAndExit(STATE nextState)
    {
        // The heal uses the attack power stored at the SLEEP index, rounded; ElementAtOrDefault
        // gives 0 if that index is missing.
        if (_bubble)
        {
            // バブルが残っている場合は回復する
            Owner.Status.Recover(Mathf.RoundToInt(Owner.GetStats().AttackPowers.ElementAtOrDefault(Frog.ATTACK_NUMBERS.SLEEP)), true);

            Owner.Effect.RecoverEffect();
        }
        // The one-second wait lets the heal effect play before the state changes and the turn
        // ends.
        yield return new WaitForSeconds(1f);

        Owner.State.Change(nextState, true);
        Owner.Operator.ExecuteOperations(new Operation[]
        {
               new FinishTurnOperation(),
        });
    }
}
