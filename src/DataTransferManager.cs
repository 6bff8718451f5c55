/*
 * Holds battle and quest state that must survive scene loads and be read by the result screen.
 * This includes the battle model and token, quest info, gimmick objects, lobby model, resource
 * folder versions and the battle type. Initialize marks the object DontDestroyOnLoad, so whatever
 * one scene sets stays readable in the next. Apart from a debug log when BattleToken is set, the
 * properties are plain fields with no checks.
 */
using UnityEngine;

/// <summary>
/// リザルトで使うデータを管理するクラス
/// </summary>

public class DataTransferManager: Singleton<DataTransferManager>
{	
	public enum BATTLE_TYPE
	{
		NORMAL,
		MULTI,
	}
	
	private UserBattleModel 	m_BattleData;
	private string 				m_BattleToken;
	private ParameterIndex		m_ParameterIndex;
	private Object[] 			m_GimmickData			= null;
	private Object[] 			m_GimmickTypeData 		= null;
	private QuestInfo			m_QuestInfo				= null;
	private QuestInitialInfo	m_InitialInfo			= null;
	/// <summary>
	/// All three resource versions default to 1 until a caller sets them.
	/// </summary>
	private int					m_ResistAssetVersiom	= 1;
	private int					m_CharacterResourcesVersion	= 1;
	private int					m_GimmickResourcesVersion	= 1;
	
	public int ResistAssetVersion
	{
		get { return m_ResistAssetVersiom; }
		set { m_ResistAssetVersiom = value; }
	}
	
	//キャラクターリソースの格納フォルダのバージョン
	public int CharacterResourcesVersion
	{
		get { return m_CharacterResourcesVersion; }
		set { m_CharacterResourcesVersion = value; }
	}
	
	//ギミックリソースの格納フォルダのバージョン
	public int GimmickResourcesVersion
	{
		get { return m_GimmickResourcesVersion; }
		set { m_GimmickResourcesVersion = value; }
	}
	
	public UserBattleModel BattleData
	{
		get { return m_BattleData; }
		set { m_BattleData = value; }
	}
	
	public string BattleToken
	{
		get { return m_BattleToken; }
		set { 
			// Logged on every set, including when the new token is the same as the old one.
			Debug.Log("<color=yellow>BattleToken</color> updated");
			m_BattleToken = value; 
		}
	}
	
	public ParameterIndex ParameterIndex
	{
		get { return m_ParameterIndex; }
		set { m_ParameterIndex = value; }
	}
	
	
	
	public Object[] GimmickData
	{
		get { return m_GimmickData; }
		set { m_GimmickData = value; }
	}
	
	public Object[] GimmickTypeData
	{
		get { return m_GimmickTypeData; }
		set { m_GimmickTypeData = value; }
	}
	
	public QuestInfo	QuestInfo
	{
		get { return m_QuestInfo; }
		set { m_QuestInfo = value; }
	}
	
	public QuestInitialInfo InitialInfo
	{
		get { return m_InitialInfo; }
		set { m_InitialInfo = value; }
	}
		
	
	[SerializeField]
	private BATTLE_TYPE m_battleType = BATTLE_TYPE.NORMAL;
	public BATTLE_TYPE BattleType
	{
		get { return m_battleType; }
		set { m_battleType = value; }
	}

	/// <summary>
	/// Derived, not stored: true only while BattleType is MULTI.
	/// </summary>
	public bool CoopMode { get { return m_battleType == BATTLE_TYPE.MULTI; } }

	[SerializeField]
	private UserLobby m_LobbyModel = null;
	public UserLobby LobbyModel 
	{ 
		get { return m_LobbyModel; }
		set { m_LobbyModel = value; }
	}

	/// <summary>
	/// Auto-property with no initializer, so it is false until set.
	/// </summary>
	public bool IsFirstBattle { get; set; }
		
	protected override void Initialize()
	{
		// Keeps this object alive across scene loads; without it the stored battle data would be
		// destroyed with the scene.
		DontDestroyOnLoad(gameObject);
	}	
}
