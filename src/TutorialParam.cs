using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tutorial step: when it may start (phase and battle state), what it shows (talk, help,
/// animation bundle, arrow or blocker on an object) and what the player must do to pass it.
/// </summary>
public class TutorialParam : ScriptableObject
{
	// When: a negative phase matches any phase; the state is a BATTLE_STATE name.
	public int targetCharaID;
	public int targetPhaseID;
	public string targetBattleState = string.Empty;

	// Talk
	public List<string> talkKeyStrings = new List<string>();
	public List<string> talkTextsStr = new List<string>();
	public TwoTypePositionOrientationHandler.Type talkMenuType;
	public bool autoCloseTalk;

	// Target object
	public TutorialObjectTypes activeObject;
	public bool instructButton;

	// Practice actions
	public bool instructAttackMove;
	public Vector3 attackDirection;
	public float attackPower;
	public bool instructSkillPull;
	public Vector3 slingCamDirection;
	public float slingPullPower;
	public int giftSkillPoints;
	public bool needResetATB;

	// Input
	public bool needLockCamera;
	public bool needLockDrag;
	public TUTORIAL_PARAM_LOCK_STATE inputLockState;

	// Help screen or animation bundle
	public bool useHelpInGame;
	public int helpId;
	public string helpKey;
	public string bundlePath;
	public int bundleVer;
	public BattleTutorialModel battleTutorial;
}
