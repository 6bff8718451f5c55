using System.Collections.Generic;

/// <summary>
/// What a battle keeps from its setup: the quest and map, the phases, the bonus data, the tokens
/// and the user's data as it was before the battle.
/// </summary>
public class BattleData
{
	public UserMyModel PrevMyModel;
	public UserMyExtModel PrevMyExt;
	public string EventToken;
	public string BattleToken;
	public string QuestName;
	public string DungeonName;
	public string MapPath;
	public Sphere MapSphere;
	public int MapVersion;
	public List<PhaseData> Phases;
	public bool disabledContinue;
	public BonusDataModel BonusData;
	public QuestType QuestType;
	public List<BonusEnemyModel> BonusEnemy;
	public List<FieldSynergy> FieldSynergy;
}
