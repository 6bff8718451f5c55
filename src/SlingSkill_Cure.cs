/*
 * Heals rather than damages after a thrown-object launch. Living friends and living enemies both
 * count as targets, and each hit character recovers a share of its own max HP set by the weapon's
 * first skill rate. The user's trajectory line turns green while pulling and goes back to white on
 * Finish.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 聖域
/// </summary>
public class SlingSkill_Cure : SlingSkill_ThrowObject
{
    public override SKILL_EFFECT_TYPE EffectType
    {
        get
        {
            return SKILL_EFFECT_TYPE.RECOVER;
        }
    }

	public override string EFFECT_WORLD_PATH
	{
		get
		{
			return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01";
		}
	}

    protected override string EFFECT_PATH
    {
        get
        {
            return "Effects/Sling_Skill/prefab/sacredGround_01";
        }
    }

    protected override float SPLASH_ATTACK_RADIUS
    {
        get
        {
            return 0.4f;
        }
    }

    public override void Pull()
    {
		var trajectoryDrawer = User.GetComponent<TrajectoryDrawer>();
		if (trajectoryDrawer != null)
		{
			trajectoryDrawer.SetColor(Color.green, Color.green);
		}
        base.Pull();
    }

	public override void Finish()
	{
		var trajectoryDrawer = User.GetComponent<TrajectoryDrawer>();
		if (trajectoryDrawer != null)
		{
			trajectoryDrawer.SetColor(Color.white, Color.white);
		}
		base.Finish();
	}

    protected override bool JudgeTarget(StageObjectBase character)
    {
        // Both friends and enemies pass, so the heal also reaches enemies in range; dead
        // characters are excluded.
        return (character.IsFriend || character.IsEnemy) && character.IsDead == false;
    }

    protected override void GiveDamage(IEnumerable<StageObjectBase> hitCharas)
    {
		// The sound plays once per call, before any character is checked.
		Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Cure);
        // Hit objects without a CharacterBase are skipped.
        foreach (var chara in hitCharas.Select(c => c.GetComponent<CharacterBase>()).Where(c => c != null))
        {
			var rate = (float)User.WeaponControl.Parameter.Skills[0].rate;
			// Heal is round(MaxHP × rate); for example, MaxHP 1200 with rate 0.25 restores 300.
			var operation = chara.CreateRecoverOperation(Mathf.RoundToInt(chara.Status.MaxHP * rate));
			chara.Operator.ExecuteOperations(operation);
        }
    }
}
