using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Places the current phase's monsters on the stage, groups those that share a turn, and starts
/// the phase.
/// </summary>
public class State_Battle_EnemySetup : State_Battle_Base
{
	public override void OnEnter()
	{
		base.OnEnter();
		StartCoroutine(Setup());
	}

	IEnumerator Setup()
	{
		var phase = Owner.CurrentPhaseData;
		// Each monster's downloadable parts (model, effects, sub models) are loaded first, and the
		// bundle of its sounds, held with the battle's loaded resources.
		foreach (var monster in phase.GetMonsterList())
		{
			var resource = StageObjectResourceProvider.GetCharacterResource((int)monster.Monster, monster.VariationNo);
			foreach (var load in resource.Prepare())
				yield return load;
			// So are those of the characters it brings along (a dragon's summons).
			foreach (int kind in new[] { (int)monster.Monster }.Concat(resource.DependentCharacterIds))
			{
				var prefab = (kind == (int)monster.Monster ? resource : StageObjectResourceProvider.GetCharacterResource(kind)).GetPrefab<Monster>();
				string sounds = prefab != null ? prefab.GetSEAssetBundlePath((CHARA_TYPE)kind) : null;
				if (sounds != null && !Owner.LoadedResources.ContainsKey(sounds))
					yield return Singleton<ResourceManager>.I.Load(new List<LoadCommand> { new LoadCommand(sounds, Singleton<LoginManager>.I.SE_Version) },
						holders => { if (holders != null) Owner.LoadedResources[sounds] = holders[sounds]; });
			}
		}
		foreach (var monster in phase.GetMonsterList())
		{
			var parameter = Owner.ParameterIndex.GetMonsterParameter(monster.Monster, phase.MonsterLevel + monster.LevelOffset, monster.VariationNo);
			var resource = StageObjectResourceProvider.GetCharacterResource((int)monster.Monster, monster.VariationNo);
			var prefab = resource.GetPrefab<CharacterBase>();
			var character = (CharacterBase)Instantiate(prefab, monster.Position, Quaternion.Euler(0f, monster.Rotation, 0f));
			character.Init(parameter, PLAYER_TYPE.ENEMY, resource);
			Owner.StageObjectManager.AddStageObject(character);
		}
		Owner.StageObjectManager.MakeGroups();
		Owner.ChangeState(BATTLE_STATE.PHASE_START);
	}
}
