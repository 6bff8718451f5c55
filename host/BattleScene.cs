// The start: the Battle scene's root objects (the managers and cameras its code looks up).
using UnityEngine;

public static class BattleScene
{
	public static void Build()
	{
		SceneBuilder.AddEngine<Camera>("Camera").tag = "MainCamera";
		SceneBuilder.AddEngine<Camera>("GUI").orthographic = true;
		// Sound, tutorial and effects first: the battle manager reaches them as it wakes.
		SceneBuilder.Add("Sounds", "Sounds");
		SceneBuilder.Add("TutorialManager", "TutorialManager");
		SceneBuilder.Add("EffectManager", "EffectManager");
		SceneBuilder.Add("BattleManager", "BattleManager");
	}
}
