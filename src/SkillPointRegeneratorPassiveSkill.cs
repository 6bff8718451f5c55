/*
 * Adds a SkillPointRegenerator component to the player on each Apply, enables it and sets its
 * regeneration point to skill.rate; the field keeps the last one added.
 */
using UnityEngine;

/// <summary>
/// スキルポイント回復スキル
/// </summary>
public class SkillPointRegeneratorPassiveSkill : PassiveSkillBase
{
    SkillPointRegenerator _SkillPointRegenerator;

    /// <summary>
    /// パッシブに設定されているスキルの適用
    /// </summary>
    override public void Apply(Player target, SkillModel skill)
    {
        _SkillPointRegenerator = target.gameObject.AddComponent<SkillPointRegenerator>();
        _SkillPointRegenerator.RegenerationEnabled = true;
        _SkillPointRegenerator.RegenerationPoint = skill.rate;
    }
}
