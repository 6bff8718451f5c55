/*
 * Starts a battle once the battle and skill BGM are prepared. MainLogic loads the stage-object
 * resources and plays boss BGM for the first battle, battle BGM otherwise. A coop battle with no
 * save data goes to LOBBY; any other battle restores the saved phase id and extra count and moves
 * to PARAM_SETUP.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class State_Battle_SetUp : State<BattleManager>
{
	public override void OnEnter()
	{
		Sounds.I.PrepareBGM( new List<BGMClips>(){BGMClips.BGM_Battle_DL, BGMClips.BGM_Skill_DL, BGMClips.BGM_DualSkill_DL},
			delegate {
				StartCoroutine( MainLogic() );
		});
	}


	IEnumerator MainLogic()
	{
		yield return null;

		////////////////////////////////////////////////
		// Asset Load associated with very beginning
		yield return Singleton<ResourceManager>.I.Load(
			StageObjectResourceProvider.GetLoadCommands(
				DataTransferManager.I.CharacterResourcesVersion,
				DataTransferManager.I.GimmickResourcesVersion
			).ToList()
		);

		if ( DataTransferManager.I.IsFirstBattle ) {
			Sounds.I.PlayBGM(BGMClips.BGM_Boss_DL);

			Native.TrackPageView(Native.PAGE_TUT, "FirstBattle");
		} else {
			Sounds.I.PlayBGM(BGMClips.BGM_Battle_DL);
		}

		if ( DataTransferManager.I.CoopMode && Owner.SaveData == null && Owner.BattleExistSaveData == null ) {
			Owner.ChangeState( BATTLE_STATE.LOBBY );
		}
		else {
			// Saved phase id and extra count are applied before PARAM_SETUP runs.
			var playerData = SerializeHelper.Deserialize<BattleSaveModel>( SerializeHelper.BATTLE_SAVE_DATA );
			if ( playerData != null ) {
				BattleManager.I.CurrentPhaseId = playerData.PhaseId;
				BattleManager.I.SavedExtraPhaseLevel = playerData.ExtraCount;
			}

			yield return new UnityEngine.WaitForEndOfFrame();

			Owner.ChangeState( BATTLE_STATE.PARAM_SETUP );
			yield return null;
		}
	}
}
