/*
 * Carries out the frog's tongue attack. OnEnter freezes the body and starts Phase2, which fades
 * the warning area and plays the tongue animation. After half a second it hits each live, active
 * character in the owner's fan area that the Friends() filter keeps, applying a damage operation
 * and a poison operation. A second later the frog ends its own turn.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// カエルの舌攻撃のState
/// </summary>
public class FrogTongueAttackState : State<CharacterBase>
{
	/// <summary>
	/// Poison of the percent damage type with value 14, lasting 2 turns, is added to every hit.
	/// </summary>
	private const float POISON_PERCENT_DAMAGE = 14f;
	private const int POISON_TURN_COUNT = 2;

	public Frog Owner { get { return (Frog)base.Owner; } }

    /// <summary>
    /// Stateに入る
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();

        // 移動終了後の姿勢に戻す
        Owner.FreezeRigidbody();

        StartCoroutine(Phase2());
    }

    public override void OnExit()
    {
        Owner.StopRigidbody();
        Owner.UnfreezeRigidbody();
        base.OnExit();
    }

    private IEnumerator Phase2()
    {
        if (Owner.FanArea)
        {
            // 警告表示を消しておく
            Owner.FanArea.FadeOut(false);
        }

        Owner.Animation.TongueAttack();
        yield return new WaitForSeconds(0.5f);

        // Without a fan area nothing is hit, but the turn still ends after the one-second wait.
        if (Owner.FanArea)
        {
            StageObjectBase[] hit_results = AIUtil.StageObjectsIntersectsWith(Owner.FanArea).ToArray();
            var targets = hit_results
                .GameObjects()
                .Where((go) => go.activeInHierarchy)
                .Components<CharacterBase>()
                .Alive()
                .Friends().ToArray();
            foreach (var target in targets)
            {
                // The physical part uses the attack power at the tongue index, or 0 if the list is
                // shorter; the element part uses the owner's first attribute.
                var physicalAttack = new AttackInfo
                {
                    Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Frog.ATTACK_NUMBERS.TONGUE_ATTACK),
                    Attributes = AttackAttributes.Blow,
                };
                var elementAttack = new AttackInfo
                {
                    Attack = Owner.GetElementAttackPower(Frog.ATTACK_NUMBERS.TONGUE_ATTACK),
                    Attributes = Owner.attributes[0],
                };

                target.Operator.ExecuteOperations(new Operation[]
                {
                    Owner.CreateDamageOperation(target, physicalAttack, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, 0f, 0f, elementAttack),
					new ToBePosionStatusOperation()
					{
						type = (int)POISON_DAMAGE_TYPE.PERCENT,
						damage = POISON_PERCENT_DAMAGE,
						turn_count = POISON_TURN_COUNT,
					}
				});
                Owner.PlayAttrEffect(new AttackInfo[] { physicalAttack, elementAttack }, target);
            }
        }

        yield return new WaitForSeconds(1f);

        Owner.Operator.ExecuteOperations(new Operation[]
        {
            // 攻撃が終わるまで他の操作を受付けないように変化
            new CharacterStateOperation(),
            new FinishTurnOperation(),
        });
    }
}
