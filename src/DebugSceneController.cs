/*
 * Holds inspector-edited phase and player settings for a debug scene. ApplyParam forces every
 * living non-player into the DIE state and rebuilds the running battle's phase list from the phase
 * settings. FirstApplyParam waits frame by frame until a BattleManager exists, then retries
 * ApplyParam each frame until it returns true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class DebugSceneController : MonoBehaviour {

  [System.Serializable]
  public class DebugPhaseInfo {
    [SerializeField]
    private PhaseParameter  m_Phase;
    public PhaseParameter Phase {
      get { return m_Phase; }
      set { m_Phase = value; }
    }

    [SerializeField]
    private int m_MonsterLevel = 1;
    public int MonsterLevel {
      get { return m_MonsterLevel; }
      set { m_MonsterLevel = value; }
    }
  }

  [System.Serializable]
  public class DebugPlayerInfo {
    /// <summary>
    /// These fields are private and lack SerializeField, so Unity's serializer neither shows nor
    /// saves these indices.
    /// </summary>
    private int  m_WeaponIndex;
    public int WeaponIndex {
      get { return m_WeaponIndex; }
      set { m_WeaponIndex = value; }
    }
    private int  m_HeadArmorIndex;
    public int HeadArmorIndex {
      get { return m_HeadArmorIndex; }
      set { m_HeadArmorIndex = value; }
    }
    private int  m_BodyArmorIndex;
    public int BodyArmorIndex {
      get { return m_BodyArmorIndex; }
      set { m_BodyArmorIndex = value; }
    }
  }

  [SerializeField]
  private List<DebugPhaseInfo>  m_DebugPhaseList        = new List<DebugPhaseInfo>();
  public List<DebugPhaseInfo> DebugPhaseList {
    get { return m_DebugPhaseList; }
    set { m_DebugPhaseList = value; }
  }

  /// <summary>
  /// At construction, all four slots refer to one shared DebugPlayerInfo instance, so a change made
  /// through any slot shows in all of them.
  /// </summary>
  [SerializeField]
  private DebugPlayerInfo[] m_DebugPlayerList = Enumerable.Repeat( new DebugPlayerInfo(), 4 ).ToArray();
  public DebugPlayerInfo[] DebugPlayerList {
    get { return m_DebugPlayerList; }
    set { m_DebugPlayerList = value;}
  }

  private void Start() {
    // Destroys a direct child named "Root" if one exists.
    Transform systemSceneRootTrans  = transform.FindChild( "Root" );
    if( systemSceneRootTrans != null ) {
      Destroy( systemSceneRootTrans.gameObject );
    }
  }

  private IEnumerator FirstApplyParam() {
    while( Singleton<BattleManager>.I == null ) {
      yield return null;
    }

    // ApplyParam returns false while the phase list is null or empty or the manager is missing, so
    // this loop keeps retrying each frame.
    while( ApplyParam() == false ) {
      yield return null;
    }
  }

  public bool ApplyParam() {
    // These checks come before any enemy is killed, so a failed call changes nothing.
    if( DebugPhaseList == null ) return false;
    if( DebugPhaseList.Count == 0 ) return false;
    if( Singleton<BattleManager>.I == null ) return false;

    foreach( var it in StageObjectUtils.Alive<CharacterBase>( StageObjectManager.I.NonPlayers ) ) {
      // Enemies from the old phases are put into DIE before the phase list is rebuilt.
      it.Status.HP  = 0;
      it.State.Change( Logic_Character_State.STATE.DIE, true );
    }

    // 敵リポップとかは直接データを弄ってフェーズを作り直す必要がある
    BattleData battleData = Singleton<BattleManager>.I.BattleData;

    // Phasesをリフレッシュする
    if (battleData.Phases != null) {
      // If Phases is null, nothing is rebuilt, yet the method still returns true, which ends the
      // retry loop.
      battleData.Phases.Clear();

      foreach(var item in DebugPhaseList) {
        PhaseData phaseData = new PhaseData();
        // Each DebugPhaseInfo becomes one PhaseData, in list order. Difficulty maps to PlaceType
        // and No to PlaceNo, and the level is read from the PhaseParameter rather than from the
        // entry's own MonsterLevel property.
        phaseData.MainMonster = item.Phase.MainMonster;
        phaseData.PlaceType = item.Phase.Difficulty;
        phaseData.PlaceNo = item.Phase.No;
        phaseData.MonsterLevel  = item.Phase.MonsterLevel;

        battleData.Phases.Add(phaseData);
      }
    }

    return true;
  }
}
