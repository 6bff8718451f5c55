/*
 * Keeps the Dryard's attack-resistance table. Init copies the starting values,
 * RestoreToDefaultResist writes that copy back, and AddResist merges a change for one attribute
 * into the current table. On each turn start while Guard is set, it counts guard turns. When the
 * count reaches three, it removes the guard's bonus from Fire, clears Guard and resets
 * WindGuardElementMultiplier to 1.0.
 */
using UnityEngine;

public class DryardResistChanger : Logic_Character_Base, ITurnStartHandler
{
    public Dryard Owner { get { return (Dryard)base.Owner; } }

    /// <summary>
    /// Snapshot taken in Init; RestoreToDefaultResist depends on Init having run.
    /// </summary>
    private int[] defaultResist;
    public override void Init(CharacterParameter chara)
    {
        defaultResist = new int[Owner.AttackResistPatam.GetResistances().Length];
        Owner.AttackResistPatam.GetResistances().CopyTo(defaultResist, 0);
    }

    /// <summary>
    /// 装備の適正をデフォルトに戻す
    /// </summary>
    public void RestoreToDefaultResist()
    {
        Owner.AttackResistPatam.SetResistance(defaultResist);
    }

    /// <summary>
    /// 装備の適正を変更する
    /// </summary>
    public void AddResist(AttackAttributes attr, int value)
    {
        // Zero-filled array with only the chosen slot set, so MergeResistances changes a single
        // attribute. (int)attr must be a valid index into it.
        int[] temp = new int[Owner.AttackResistPatam.GetResistances().Length];
        for (int i = 0; i < temp.Length; i++)
        {
            temp[i] = 0;
        }

        temp[(int)attr] = value;
        Owner.AttackResistPatam.MergeResistances(temp);
    }

    public void OnTurnStart()
    {
        if (Owner.Guard == false) { return; }

        //装備の効果である風適正が元に戻る時の処理
        Owner.GuardTurnCount++;
        if (Owner.GuardTurnCount >= 3)
        {
            AddResist(AttackAttributes.Fire, -(Owner.GuardResistRate()));
            Owner.Guard = false;

            //属性ダメージの倍率を戻す
            Owner.WindGuardElementMultiplier = 1.0f;
        }
    }
}
