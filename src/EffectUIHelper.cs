/*
 * Tracks the effects shown over a stage object and gives them an anchor point and a stacking
 * depth. Each Register raises a counter that makes Depth 0.01 more negative. UnRegister does not
 * lower it, and the counter returns to zero only in a LateUpdate that finds no registered effects.
 * It also spawns the weakness and combo-link label effects.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class EffectUIHelper : MonoBehaviour
{
	public StageObjectBase Owner { get; private set; }
	HashSet<EffectBase> effects = new HashSet<EffectBase>();

	int depthCount;

	/// <summary>
	/// Clears the registered effects but not depthCount, which resets only through LateUpdate.
	/// </summary>
	public void Initialize(StageObjectBase owner)
	{
		effects.Clear();
		Owner = owner;
	}

	public Vector3 WorldPosition 
	{
		get {
			return Owner.CacheTrans.position.MergeY(Owner.GetMaxBounds().y);
		}
	}

	public float Depth
	{
		get {
			// After three registrations with no reset, Depth is 3 * -0.01 = -0.03.
			return depthCount * -0.01f;
		}
	}

	void LateUpdate() 
	{
		if(!effects.Any()) {
			//	表示中のエフェクトがなければ0に戻す
			depthCount = 0;
		}
	}

	public int NumOfShowingEffects
	{
		get { return effects.Count(); }
	}

	public void Register(EffectBase effect) {
		// Counts every call, including a repeat with an effect already in the set.
		depthCount++;
		effects.Add(effect);
	}

	public void UnRegister(EffectBase effect) {
		if(effects.Contains(effect)) {
			effects.Remove(effect);
		}
	}

	/// <summary>
	/// 弱点ラベルを表示
	/// </summary>
	/// <param name="Owner"></param>
	public void ShowWeaknessLabel(CharacterBase Owner) 
	{
		var effect = Singleton<EffectManager>.I.CreateEffect(
			Singleton<EffectManager>.I.EffectParam.Common_Weakness, Vector3.down * 1000) as WeaknessEffect;
		effect.Play(Owner, 0.8f);
	}

	/// <summary>
	/// 続け拳ラベルを表示
	/// </summary>
	/// <param name="Owner"></param>
	public void ShowComboLinkLabel( CharacterBase Owner )
	{
		var effect = Singleton<EffectManager>.I.CreateEffect(
			Singleton<EffectManager>.I.EffectParam.Common_ComboLinkLabel, Vector3.down * 1000) as ComboLinkLabelEffect;
		effect.Play(Owner, 0.8f);
	}
}
