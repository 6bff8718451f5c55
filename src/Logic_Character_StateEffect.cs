/*
 * Keeps the character's running effects matched to the names GetEffectsForState returns for its
 * current state. Init subscribes to the state's StateChanged event and applies the NONE state
 * once. On each change, names missing from the new set are deactivated, new names are activated,
 * and names in both keep their running instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StationaryStateAttribute : Attribute
{
}

public abstract class Logic_Character_StateEffect : Logic_Character_Base
{
	/// <summary>
	/// Both collections use the same names and are kept in step by AddEffect and RemoveEffect.
	/// </summary>
	private HashSet<string> _effects = new HashSet<string>();
	private Dictionary<string, EffectBase> _effectInstances = new Dictionary<string, EffectBase>();

	// 状態ごとに動的に動かすEffectを別Effectとしてキャラから独立させ、
	// 状態変更時に切り替えられるように実装したLogic
	public override void Init (CharacterParameter chara)
	{
		Owner.State.StateChanged += StateChanged;

		AddEffectsForState (Logic_Character_State.STATE.NONE);
	}

	// 状態に応じて出すエフェクトを返す
	public virtual IEnumerable<string> GetEffectsForState (Logic_Character_State.STATE state)
	{
		return null;
	}

	// Effectを状態に依存せずに初期化したい場合、ここで呼ばれる
	// 例）永続的に動いているが弾に依存するEffect（攻撃対象に直接当てられる弾を取得する、とか）
	protected virtual void InitializeEffect (EffectBase effect)
	{
		
	}

	private void StateChanged(object sender, EventArgs e) {
		var state = (Logic_Character_State)sender;
		AddEffectsForState (state.Current);
	}

	private void AddEffectsForState(Logic_Character_State.STATE state) {
		// A null result counts as no effects, so every current effect is removed.
		var nextEffects = GetEffectsForState (state) ?? Enumerable.Empty<string> ();
		// ToArray snapshots the matches because RemoveEffect modifies _effects, and a HashSet
		// throws if changed while enumerated. Example: current {A,B}, next {B,C}: A is removed, C
		// is added, B is kept.
		foreach (var effect in _effects.Where(effect => !nextEffects.Contains(effect)).ToArray()) {
			RemoveEffect (effect);
		}
		foreach (var effect in nextEffects.Where (effect => !_effects.Contains (effect)).ToArray ()) {
			AddEffect (effect);
		}
	}

	// エフェクトをActivateして状態を記録し、初期化する
	private void AddEffect(string effect) {
		_effects.Add (effect);
		var instance = Owner.Effect.ActivateEffect (effect, Vector3.zero, false);
		_effectInstances.Add (effect, instance);
		var chaser = instance.GetComponent<Chaser> ();
		// If the effect has a Chaser, its Target is set to the owner's transform.
		if (chaser) {
			chaser.Target = Owner.CacheTrans;
		}
		InitializeEffect (instance);
	}

	// エフェクトをDeactivateして状態から除外する
	private void RemoveEffect(string effect) {
		if (_effects.Contains (effect)) {
			_effects.Remove (effect);
			Owner.Effect.DeactivateEffect (_effectInstances [effect]);
			_effectInstances.Remove (effect);
		} else {
			// Removing a name that is not active throws.
			throw new InvalidOperationException ();
		}
	}
}
