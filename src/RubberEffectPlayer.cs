using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sling rubber's effects: the rubber itself, the pull effect and the looped idle and
/// waiting effects by ID.
/// </summary>
public class RubberEffectPlayer : ID2PathEffectPlayerBase<RubberEffectID>
{
	static ID2PathEffectLoader<RubberEffectID> _sharedEffectLoader;

	public static ID2PathEffectLoader<RubberEffectID> SharedEffectLoader
	{
		get
		{
			if (_sharedEffectLoader == null)
			{
				EffectParameter effectParam = Singleton<EffectManager>.I.EffectParam;
				_sharedEffectLoader = new ID2PathEffectLoader<RubberEffectID>(new Dictionary<RubberEffectID, string>()
				{
					{RubberEffectID.IdleEffect, effectParam.Player_RunningDust},
					{RubberEffectID.AttackWaitingDust, effectParam.Player_AttackWaitingDust},
				});
			}
			return _sharedEffectLoader;
		}
	}

	protected override ID2PathEffectLoader<RubberEffectID> EffectLoader
	{
		get { return SharedEffectLoader; }
	}

	/// <summary>The rubber drawn while pulling.</summary>
	public EffectGom Rubber { get { return GetComponentInChildren<EffectGom>(true); } }

	/// <summary>The particles around the pulled sling.</summary>
	public EffectBase SlingEffect { get { return GetComponentInChildren<EffectBase>(true); } }
}
