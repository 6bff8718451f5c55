using System.Collections.Generic;

/// <summary>
/// Plays a player's own effects by alias.
/// </summary>
public class PlayerEffectPlayer : EffectPlayerTemplate<PlayerEffectPlayer>
{
	protected override IEnumerable<KeyValuePair<string, string>> aliases
	{
		get
		{
			yield return new KeyValuePair<string, string>("HAND_COMBO_EFFECT", Singleton<EffectManager>.I.EffectParam.Common_ComboTrail);
		}
	}
}
