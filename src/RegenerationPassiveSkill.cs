/*
 * Adds a new HPRegenerator to the player's GameObject each time Apply runs, turns regeneration on
 * and sets its percent to skill.rate.
 */
using UnityEngine;

/// <summary>
/// 自動回復力アップスキル
/// </summary>
public class RegenerationPassiveSkill : PassiveSkillBase
{
    HPRegenerator _hpRegenerator;

    /// <summary>
    /// パッシブに設定されているスキルの適用
    /// </summary>
    override public void Apply(Player target, SkillModel skill)
    {
        _hpRegenerator = target.gameObject.AddComponent<HPRegenerator>();
        _hpRegenerator.RegenerationEnabled = true;
        _hpRegenerator.RegenerationPercent = skill.rate;
    }
}
