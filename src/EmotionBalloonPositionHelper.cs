using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Anchors emotion balloons to this object and stacks them in depth. WorldPosition is the object's
/// position with z forced to -50. Depth places a new balloon one unit beyond the registered effect
/// with the smallest local z, and returns the anchor z when none is registered.
/// </summary>
public class EmotionBalloonPositionHelper : MonoBehaviour 
{
	Transform CacheTrans;
	HashSet<EffectBase> effects = new HashSet<EffectBase>();
	float offsetHeight = -1.0f;

	void Awake() 
	{
		effects.Clear();
		CacheTrans = transform;
	}

	public Vector3 WorldPosition 
	{
		get {
			return CacheTrans.position.MergeZ(-50);
		}
	}

	public float Depth
	{
		get {
			// Example: a first balloon at local z 0 gets -50 + (0 - 1) = -51. A second then gets
			// -50 + (-51 - 1) = -102, because the offset is added to the anchor again.
			if(effects.Any() && effects != null) {
				var effs = effects.OrderBy(e => e.transform.localPosition.z).ToArray();

				var e = effs.FirstOrDefault();
				if(e != null && e.transform != null) {
					return WorldPosition.z + (e.transform.localPosition.z - 1);
				}
			}
			return WorldPosition.z + (NumOfShowingEffects * -1);
		}
	}

	public int NumOfShowingEffects 
	{
		get { return effects.Count(); }
	}

	public void Register(EffectBase effect) {
		effects.Add(effect);
	}

	public void UnRegister(EffectBase effect) {
		if(effects.Contains(effect)) {
			effects.Remove(effect);
		}
	}
}
