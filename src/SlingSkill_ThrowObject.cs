/*
 * Extends the blade sling skill so that a thrown bullet spawns an effect where it lands. It loads,
 * spawns and unloads two effects: the subclass's EFFECT_PATH and a fixed bullet path. It damages
 * each enemy it is given with the same rounded attack values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


// モノを投げて生成する

public class SlingSkill_ThrowObject : SlingSkill_Blade
{
    protected virtual string EFFECT_PATH { get { return string.Empty; } }
    protected override string EFFECT_BULLET_PATH { get { return "Effects/bullet/new_bullet/bullet_01"; } }
  
    protected override void LoadEffect()
    {
        Singleton<EffectManager>.I.LoadEffect(EFFECT_PATH);
        Singleton<EffectManager>.I.LoadEffect(EFFECT_BULLET_PATH);
        // Both effects are loaded before the base class's own loading.
        base.LoadEffect();
    }

    protected override void CreateHitGroundEffect(Vector3 hit_pos)
    {
        Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH, hit_pos);
    }


	// スライディング地点に衝撃波
	// 敵にダメージ

    protected override void GiveDamage(IEnumerable<StageObjectBase> hitEnemies)
    {
        // Powers are rounded once per call and shared by every target of that hit.
        var attackPower = Mathf.RoundToInt(GetAttackPower());
		var attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());
        foreach (var enemy in hitEnemies)
        {
            var damage = CreateSkillDamageOperation(enemy, attackPower, attr_attackpower, GetAttribute(), null);
            enemy.Operator.ExecuteOperations(damage);
        }
    }

    private void OnDestroy()
    {
        // Unloads only while the EffectManager instance exists.
        if (Singleton<EffectManager>.I != null)
        {
			Singleton<EffectManager>.I.UnloadEffect(EFFECT_PATH);
			Singleton<EffectManager>.I.UnloadEffect(EFFECT_BULLET_PATH);
        }
    }
}
