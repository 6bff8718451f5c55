using UnityEngine;

public enum SKILL_EFFECT_TYPE
{
    /// <summary>
    /// DAMAGE is 0, so an unset effect type defaults to damage.
    /// </summary>
    DAMAGE = 0,	// ダメージ
    RECOVER,	// 回復
}
