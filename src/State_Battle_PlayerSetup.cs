using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// Battle state that builds one player object for each player entry of the current wave, one per
/// frame.
/// </summary>
public class State_Battle_PlayerSetup : State<BattleManager>
{
	public override void OnEnter()
	{
		StartCoroutine( CreatePlayer() );
	}

	IEnumerator CreatePlayer()
	{
		var DRAG_NO_1 = 1;
		var DRAG_NO_2 = 2;

		var playerIndex = 0;
		var prefabList = new List<GameObject>();
		foreach ( var playerParameter in Owner.CurrentPhaseData.Players ) {
			GameObject player;
			GameObject member;

			// The first player uses slot 1 and every later player slot 2; tutorial quests add
			// 100000 to keep them apart.
			int drag_no = (playerIndex == 0) ? DRAG_NO_1 : DRAG_NO_2;
			drag_no += DataTransferManager.I.BattleTutorialIds.Contains(Singleton<SceneManager>.I.nextQuestId) ? 100000 : 0;
			player = DataUtil.CreateCharacter(
				Owner.CurrentPlayer.PlayerUnit[ playerParameter.ResourceId ].Unit,
				Owner.StageObjectManager,
				drag_no,
				true
				);

			// 敵リストの情報から, 生成する主の情報を作る
			var playerModel = DataUtil.GetInstantiateDataDictionary(
				Owner.CurrentPlayer.PlayerUnit[ playerParameter.ResourceId ].Unit,
				drag_no
				);

			// The player is not placed yet while it is being built.
			player.GetComponent<Player>().IsEntrying = false;	// このオブジェクトはまだ配置しない


			int slot_no_offset = 1;

			SkillModel[] normalSkills = playerModel[ "skillParam" ] as SkillModel[];
			SkillModel linkSkillModel = normalSkills.FirstOrDefault(s => s.GetSkillType() == SkillType.Link);
			LinkSkillBase linkSkill = linkSkillModel != null ? linkSkillModel.GetTypeMatchedSkill() as LinkSkillBase : null;

			string effectPath1 = Player.PLAYERBASESET_PREFAB_PATH;
			string effectPath2 = Player.PLAYERBASESET_PREFAB_PATH;
			ResourceHolder resourceHolder = Singleton<ResourceManager>.I.Find( StageObjectResourceProvider.CreateKey( playerModel[ "assetId" ] as string) );
			// Unit-specific base effects are used only when both variants exist; otherwise both
			// fall back to the default prefab.
			if ( resourceHolder != null && resourceHolder.ContainsKey( ResourceHolder.KEY_BASESET + "@1" ) && resourceHolder.ContainsKey( ResourceHolder.KEY_BASESET + "@2" ) ) {
				effectPath1 = StageObjectResourceProvider.GetPathBase(playerModel[ "assetId" ] as string) + ResourceHolder.KEY_BASESET + "@1" + Player.PKG_EXTENSION;
				effectPath2 = StageObjectResourceProvider.GetPathBase(playerModel[ "assetId" ] as string) + ResourceHolder.KEY_BASESET + "@2" + Player.PKG_EXTENSION;
			}
			// Children present at this point are recorded so children added later by setup can be
			// told apart and hidden.
			foreach ( Transform child in player.transform.GetComponentsInChildren<Transform>() ) {
				prefabList.Add( child.gameObject );

				switch ( StageObjectResourceProvider.ResolveLocalAssetName(child) ) {
				case "StatusRing":
					// The first player's ring sits on the left and the second on the right,
					// mirrored.
					child.localPosition = new Vector3( (playerIndex == 0) ? -0.45f : 0.45f, 0f, 0f );

					if ( playerIndex == 1 ) {
						child.transform.FindChild( "RingBase" ).GetComponent<SpriteRenderer>().flipX = true;
					}
					foreach ( Transform c in child.GetComponentsInChildren<Transform>() ) {
						prefabList.Add( c.gameObject );
					}
					break;
				case "Effect01":
					var effect1 = PrefabSingleton<EffectManager>.I.Create( effectPath1, Vector3.zero );
					// The negative x scale mirrors the first base effect.
					effect1.transform.localScale = new Vector3( -0.2f, 0.2f, 0.2f );
					effect1.transform.position = new Vector3( -0.2f, 0f, 0f );
					effect1.transform.parent = child;
					effect1.transform.localPosition = Vector3.zero;
					break;
				case "Effect02":
					var effect2 = PrefabSingleton<EffectManager>.I.Create( effectPath2, Vector3.zero);
			        Bounds bounds = player.transform.GetComponentInChildren<Renderer>().bounds;
					// The second effect is scaled to the model's render bounds.
					effect2.transform.localScale = new Vector3( 0.2f, 0.2f, 0.2f ) * PlayerPieceSizeFixer.GetRatio( bounds );
					effect2.transform.position = new Vector3( 0.2f, 0f, 0f );
					effect2.transform.parent = child;
					effect2.transform.localPosition = Vector3.zero;
					break;
				}
			}

			playerModel[ "playerId" ] = playerIndex;
			playerModel["myself"] = 1;

			////////////////////////////////////////////////
			// Command
			// Assign commands to material here.
			if (player.name != "DummyObject") {
				CommandSetting.AssignCommandTo(player.transform);
			}

			player.name = string.Format( "Player{0}", playerIndex );

			player.transform.position = playerParameter.Position;
			player.transform.rotation =  Quaternion.Euler( 0, playerParameter.Rotation, 0 );
			player.transform.localScale = Vector3.one;

			Owner.StageObjectManager.AddStageObject( play : player.GetComponent<Player>() );
			player.GetComponent<Player>().Setup( playerModel, Owner, playerIndex );
			player.GetComponent<Player>().Idle();

			if(CoopManager.I.IsCoop) {
				// coop log group id
				player.GetComponent<Player>().BattleLogGroupId = playerIndex+1;

				// friend
				CharaPanel charaPanel = CoopManager.I.CoopStageInfo.GetHelperPanel(playerIndex);
				// A helper panel for this slot marks the player as a friend's unit and uses that
				// user's name.
				player.GetComponent<Player>().IsFriend = (charaPanel!=null);

				// name
				player.GetComponent<Player>().Name = (charaPanel!=null)?charaPanel.UserName:Owner.CurrentPlayer.Name;
			}
			else {
				// name
				player.GetComponent<Player>().Name = Owner.CurrentPlayer.Name;
			}

			// skill gauge
			if ( player.GetComponent<Player>().ActiveSkillGauge == null ) {
				Player p = player.GetComponent<Player>();
				p.ActiveSkillGauge = new ActiveSkillGauge(
					(p.NormalActiveSkill!=null) ? CalculateSkillCT(p.NormalActiveSkill.skill, p.Status.CoolTimeCorrection):-1,
					(p.SpecialActiveSkill!=null) ? CalculateSkillCT(p.SpecialActiveSkill.skill, p.Status.CoolTimeCorrection):-1
					);
			}

			// Set Default Parameters
			// 攻撃バーの速さは、1ターンの経過時間の 20/50 が基準 (CharacterBase.SpeedCorrection のデフォルト値だから)
			// 敵に適用した時に速さが 20 だったら、このプレイヤーはこの敵に対して 基準と同じ時間で攻撃できる。
			player.GetComponent<CharacterBase>().SpeedCorrection = playerModel["speedCorrection"] as float? ?? 0.0f;

			// SkillLevel from Unit
			var UnitId = player.GetComponent<Player>().ResourceId;
			var skills = Singleton<DataTransferManager>.I.CurrentPlayer.PlayerUnit[UnitId].SkillSlot;
			// Assumes the unit has at least two skill slots: the first is the active skill and the
			// second the link skill.
			player.GetComponent<Player>().Status.ActiveSkillEffectLevel = skills.ElementAt(0).Value.SkillLevel;
			player.GetComponent<Player>().Status.LinkSkillEffectLevel = skills.ElementAt(1).Value.SkillLevel;

			// set model status
			var model = player.GetComponent<Player>().Model;
			model.ModelSize = playerParameter.ModelSize;

			// reserve
			CoopManager.I.CoopDeckUseCount.UpdateDeckUseCount(player.GetComponent<Player>());
			if(CoopManager.I.IsCoop) {
				CharaPanel charaPanel = CoopManager.I.CoopStageInfo.GetHelperPanel(playerIndex);
				if(charaPanel!=null) {
					player.GetComponent<Player>().PlayerUnit.Status.DeckUseCount = charaPanel.UseCount;
					// A helper with no uses left joins only as a reserve.
					player.GetComponent<Player>().IsReserve = charaPanel.UseCount<=0;
				}
			}
			// Waits a frame so children created during Setup exist before they are hidden.
			yield return null;

			foreach ( var child in player.transform.GetComponentsInChildren<Transform>() ) {
				if ( !prefabList.Contains( child.gameObject ) ) {
					member = child.gameObject;
					member.SetActive( false );
				}
			}
			playerIndex++;
		}
	}

	public override void OnExit()
	{
		GUIManager.GetMenu<Menu_FaceInGame>().Initialize();
	}
}
