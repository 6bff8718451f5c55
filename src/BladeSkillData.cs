/*
 * Attack skill data with an attack radius and an inspector-set effect level that is read-only to
 * other code.
 */
using UnityEngine;

[System.Serializable]
public class BladeSkillData : AttackSkillData
{
    public float         AttackRadius;
    [SerializeField]
    private int          m_EffectLevel = 1;

    public int EffectLevel { get { return m_EffectLevel; } }
}
