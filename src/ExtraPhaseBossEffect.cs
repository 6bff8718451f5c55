using UnityEngine;

/// <summary>
/// Plays the appearance effect of an extra phase's boss; the battle setup asks it for the
/// effect asset of each extra phase's main monster so it loads with the rest of the battle.
/// </summary>
public class ExtraPhaseBossEffect : Singleton<ExtraPhaseBossEffect>
{
	const string EFFECT_PATH = "Effects/ExtraPhaseBoss/";

	protected override void Initialize()
	{
	}

	public LoadCommand CreateLoadCommand(CHARA_TYPE mainMonster)
	{
		return new LoadCommand(EFFECT_PATH + mainMonster);
	}
}
