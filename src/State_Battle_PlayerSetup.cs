using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// Battle state that builds one player object for each party member, one per frame, then hands
/// over to ENEMY_SETUP.
/// </summary>
public class State_Battle_PlayerSetup : State<BattleManager>
{
	public override void OnEnter()
	{
		StartCoroutine( CreatePlayer() );
	}

	IEnumerator CreatePlayer()
	{
		// Two players stand on the field, at the phase's player locations; the rest of the party
		// waits as reserves (inactive objects).
		var locations = Owner.CurrentPhaseData.GetPlayerLocations();

		var playerIndex = 0;
		foreach ( var playerParameter in Owner.PlayerParamList ) {
			GameObject player = (GameObject)Instantiate( playerParameter.GetPrefab() );

			player.name = string.Format( "Player{0}", playerIndex );

			var location = locations[ Math.Min( playerIndex, locations.Length - 1 ) ];
			player.transform.position = location.Position;
			player.transform.rotation =  Quaternion.Euler( 0, location.Rotation, 0 );
			player.transform.localScale = Vector3.one;

			Owner.StageObjectManager.AddStageObject( player.GetComponent<Player>() );
			// Every player, a rescuer's unit too, stands on the friend side.
			player.GetComponent<Player>().Init( playerParameter, PLAYER_TYPE.FRIEND, null );
			player.GetComponent<Player>().State.Change( Logic_Character_State.STATE.WAIT, true );

			// reserve
			player.SetActive( playerIndex < locations.Length );
			// One player a frame.
			yield return null;

			playerIndex++;
		}
		// Passive skills may touch other players, so they are applied once all exist.
		foreach ( var p in Owner.StageObjectManager.Players ) {
			p.OnInitializedAllPlayer();
		}
		Owner.ChangeState( BATTLE_STATE.ENEMY_SETUP );
	}

	public override void OnExit()
	{
		GUIManager.GetMenu<Menu_FaceInGame>().Initialize();
	}
}
