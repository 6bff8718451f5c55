/*
 * Each public string field holds a sound name. Init walks the fields by reflection, joins each
 * name onto RESOURCE_BASE_PATH, and caches any path not already in Sounds.ClipDict. Adding a field
 * here is therefore enough to have its sound preloaded. A field left null or empty is skipped.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// Battle sound-effect names, kept under Resources/SE; fields are looked up by their exact
/// spelling.
/// </summary>
public class BattleSEParameter : SEParameter
{
	public string AddTurn;
	public string AllSkill_Cutin;
	public string Battle_PhaseAdvance;
	public string Battle_PhaseVictory;
	public string Battle_QuestDefeat;
	public string Battle_QuestVictory;
	public string Coin_to_UI_1;
	public string Coin_to_UI_2;
	public string Coin_to_UI_3;
	public string Coin_to_UI_4;
	public string Coin_to_UI_5;
	public string Common_Collide;
	public string Emote;
	public string Enemy_Erase;
	public string Player_Activated;
	public string Player_AttackBladeHummer;
	public string Player_AttackComboFinish;
	public string Player_AttackComboFirst;
	public string Player_AttackComboSecond;
	public string Player_AttackCut;
	public string Player_AttackFirstSlash;
	public string Player_AttackGreatSlash;
	public string Player_AttackGreatUpper;
	public string Player_AttackGroundSmash;
	public string Player_AttackHummer;
	public string Player_AttackLance;
	public string Player_AttackNuckle;
	public string Player_AttackSecondSlash;
	public string Player_AttackUpperAndSmashFirst;
	public string Player_AttackUpperAndSmashSecond;
	public string Player_DropCoin;
	public string Player_DropMaterial;
	public string Player_DropTreasureBox;
	public string Player_Exchanged;
	public string Player_GetItem;
	public string Player_Rebound;
	public string Player_RubberPull;
	public string Player_RubberRelease;
	public string Player_SkillPointMax;
	public string Player_SkillStart;
	public string Result_GaugeIncreasing;
	public string Result_Levelup;
	public string Result_OpenTreasureBox;
	public string Result_PopItemIcon;
	public string ShowTurn;
	public string Skill_Gauge_Max;
	public string StampS;
	public string StampSS;

	/// <summary>
	/// Loads every battle sound into the shared clip cache ahead of play; sounds already cached
	/// are skipped.
	/// </summary>
	public void Init()
	{
		// Without DeclaredOnly, GetFields also returns public instance fields inherited from
		// SEParameter, so those are loaded too.
		foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// The as cast turns a non-string field into null, so it falls through the empty check
			// below.
			string name = field.GetValue(this) as string;
			if (string.IsNullOrEmpty(name)) continue;

			// The same combined path is both the key checked in ClipDict and the argument handed
			// to _Cache.
			string path = AssetPathUtils.CombinePaths(new[] { RESOURCE_BASE_PATH, name });
			if (!Sounds.ClipDict.ContainsKey(path))
			{
				_Cache(path);
			}
		}
	}
}
