/*
 * Death state for Bomb. A bomb whose isExplosion flag is set gathers the living stage objects
 * inside a sphere around itself, sized by EXPLOSION_RANGE with 30 passed as the fallback. Its
 * targets are the active opponents plus any treasure boxes, each of which Damage hits. Characters
 * get a damage operation run on their own operator, gimmicks get DamageWithAttack, and other
 * target types are skipped. Whether or not it exploded, the bomb's GameObject is then deactivated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 死亡
/// </summary>
public class BombDieState : State_Character_Die
{
    #region field

    public Bomb bomb;

    #endregion

    #region method

    /// <summary>
    /// ステート開始
    /// </summary>
    public override void OnEnter()
    {
        bomb = Owner as Bomb;

        if (bomb.isExplosion)
        {
            StageObjectBase[] nearby = StageObjectUtils.Alive(
            UnityUtils.Existing(StageObjectUtils.StageObjectsIntersectsWith(new Sphere() { center = Owner.CacheTrans.position, radius = bomb.GetParameter(Bomb.ATTACK_NUMBERS.EXPLOSION_RANGE,30) }))).ToArray();

            // Treasure boxes are added to the targets whether or not they count as opponents.
            var treasures = nearby.Where(obj => obj.gameObject.GetComponent<TreasureBox>()).ToList();
            // 自分に関係のあるオブジェクトに絞り込む
            var targets = StageObjectUtils.Opponents(nearby, Owner).Where(stageObj => stageObj.gameObject.activeInHierarchy).ToList();

            if(treasures != null && treasures.Count > 0)
            {
                targets.AddRange(treasures);
            }
          
            foreach (StageObjectBase target in targets)
            {
                //伝達したターゲットにダメージ
                Damage(target, Vector3.zero);
             }
        }

        // This runs after all explosion damage has been dealt, in both branches.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// ステート終了
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
    }

    #endregion

    public void Damage(StageObjectBase target, Vector3 direction)
    {

        // Attributes uses the bomb's first attribute, so the bomb must have at least one or the
        // index throws.
        AttackInfo attackData = new AttackInfo
        {
            Attack = bomb.GetParameter(Bomb.ATTACK_NUMBERS.EXPLOSION_POWER, 100),
            Direction = direction,
            Attributes = bomb.attributes[0],
            NoComboDamage = true,
            flag = 2
        };

        if (target is CharacterBase)
        {
            var chatTarget = (CharacterBase)target;

            // The hit goes through the target's own operator, with the bomb as the damage source.
            DirectDamageOperation directdamageOperation = Owner.CreateDamageOperation(target, attackData, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, 3.0f, 0.5f);

            chatTarget.Operator.ExecuteOperations(directdamageOperation);
        }
        else if (target is StageGimmickBase)
        {
            StageGimmickBase gimmick = (StageGimmickBase)target;

            // Gimmicks take the attack converted to an int directly instead of through an
            // operation.
            gimmick.DamageWithAttack(Owner, Convert.ToInt32(attackData.Attack));
        }

    }

}
