/*
 * Runs a mushroom's scatter attack as a state. Entering the state starts a coroutine that freezes
 * the body and plays the swing effect, attack animation and anger effect. It plays the attack
 * sound after 0.2 s and waits while the SmallMushroomScatter component sprinkles the pre-made
 * child mushrooms. Afterward it ends the effects and animation and ends the turn through the
 * operator. IsSmallMushroomAttacking is true for that whole span.
 */
using System.Linq;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class MushroomScatterAttackState : State<CharacterBase>
{
	/// <summary>
	/// 所有者の取得.
	/// </summary>
    public Mushroom Owner
    {
        get { return (Mushroom)base.Owner; }
    }

    /// <summary>
    /// ここでは近くに飛んでくる子キノコの操作をスマートにするために、あらかじめ子キノコ群を生成して保持しておき、
    /// それを使いまわす。
    /// そのためにSmallMushroomScatterコンポーネントを用意して使用する。
    /// </summary>
    public Mushroom_SmallMushroomScatter SmallMushroomScatter
    { 
        get; private set; 
    }

    /// <summary>
    /// 小キノコ攻撃を実施しているかどうか？
    /// </summary>
    public bool IsSmallMushroomAttacking
    { get; private set; }

    /// <summary>
    /// 開始.
    /// </summary>
    public override void OnEnter()
    {
        StartCoroutine(Phase1());
    }

    private void Awake()
    {
        // The scatter component is taken from this state's own GameObject, so it must be attached
        // there.
        SmallMushroomScatter = GetComponent<Mushroom_SmallMushroomScatter>();
    }

    /// <summary>
    /// フェイズ1.
    /// 対象キャラクターの周辺に子キノコを飛ばす.
    /// </summary>
    private IEnumerator Phase1()
    {
        Owner.FreezeRigidbody();

        Owner.Effect.ActivateEffect(Owner.Effect.Parameter.Mushroom_Swing, Owner.CacheTrans.position);

        IsSmallMushroomAttacking = true;

        Owner.Animation.BeginSmallMushroomAttack();

        Owner.Effect.BeginAnger();
        yield return new WaitForSeconds(0.2f);
        Owner.Sound.SmallMushroomAttackSound();

        // Waits on the sprinkling itself, so the cleanup below runs only once the children have
        // landed.
        yield return SmallMushroomScatter.SprinkleChildren();

        Owner.Effect.EndAnger();

        Owner.Animation.EndSmallMushroomAttack();

        IsSmallMushroomAttacking = false;

        // Changes the character's state and then ends the turn, both in a single ExecuteOperations
        // call.
        Owner.Operator.ExecuteOperations(new CharacterStateOperation(), new FinishTurnOperation());
    }

    /// <summary>
    /// 爆発により敵を攻撃.
    /// </summary>
    /// <param name="target"></param>
    private void OnExplosionHit(CharacterBase target)
    {
        // Uses the small-mushroom entry of AttackPowers with the Blow attribute;
        // ElementAtOrDefault yields the default value when the list is shorter than that index.
        var attackInfo = new AttackInfo
            {
                Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Mushroom.ATTACK_NUMBERS.SMALL_MUSHROOM_ATTACK),
                Attributes = AttackAttributes.Blow,
            };

        DirectDamageOperation damage = Owner.CreateDamageOperation(target, attackInfo, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE);

		target.Operator.ExecuteOperations(damage);
    }


}
