/*
 * When its character lands an attack on a living target, sends that target one reduction operation
 * for each registered stat reduction. AddReduceStatusParam only appends and nothing removes
 * entries, so each entry fires on every qualifying hit.
 */
using UnityEngine;
using System.Collections.Generic;

// 味方の攻撃にダメージで敵の弱体化
public class EnemyParamDown : MonoBehaviour, ICharacterAttackHandler
{
    class ReduceStatusParam
    {
        public REDUCED_PARAM_TYPE _type;
        public float _reduceRate;
        public int _turnCount;

        public ReduceStatusParam(REDUCED_PARAM_TYPE type, float reduceRate, int turnCount)
        {
            _type = type;
            _reduceRate = reduceRate;
            _turnCount = turnCount;
        }
    }
    /// <summary>
    /// Duplicates are kept: adding the same type twice sends two reductions per hit.
    /// </summary>
    List<ReduceStatusParam> _reduceStatusList = new List<ReduceStatusParam>();

    private void DownEnemyParam(CharacterBase chara)
    {
        foreach (var param in _reduceStatusList)
        {
            var operation = new ToBeReducedStatusOperation
            {
                type = (int)param._type,
                reduceRate = param._reduceRate,
                turnCount = param._turnCount
            };

            // Sent through the target's Operator, one operation per entry in list order.
            chara.Operator.ExecuteOperations(operation);
        }
    }
    
    public void OnCharacterAttack(CharacterBase target, int finalDamage, int comboDamage, AttackAttributes attackAttributes, DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE)
    {
        // Targets already dead or at 0 HP or below receive no reductions.
        if (target.IsDead || target.Status.HP <= 0) return;
        
        DownEnemyParam(target);
    }
    
    public void AddReduceStatusParam(REDUCED_PARAM_TYPE type, float reduceRate, int turnCount)
    {
        ReduceStatusParam param = new ReduceStatusParam(type, reduceRate, turnCount);
        _reduceStatusList.Add(param);
    }    
}
