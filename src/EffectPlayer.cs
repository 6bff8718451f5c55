/*
 * Spawns visual effects through the EffectManager singleton, tracks the effects it spawned in a
 * set, and destroys them on request, after their maximum duration, or when this component is
 * destroyed. Every PlayEffect and PlayEffectOneShot overload routes through the position-based
 * PlayEffect. That method resolves aliases, wraps creation in the overridable
 * BeginPlayEffect/EndPlayEffect hooks, and aims any Chaser at this object. StopEffect destroys an
 * effect through the manager and drops it from the set. Awake must run before the overloads
 * without a position, since they read _transform.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class EffectPlayer : MonoBehaviour {
	
	Transform _transform;
	/// <summary>
	/// Holds effects created here and not yet stopped; PlayingEffects exposes it filtered through
	/// Existing.
	/// </summary>
	HashSet<EffectBase> _playingEffect = new HashSet<EffectBase> ();
	Dictionary<string, LoopedEffect> _loopedEffects = new Dictionary<string, LoopedEffect> ();
	Dictionary<string, string> _effectPathsForAliases = new Dictionary<string, string> ();

	public IEnumerable<EffectBase> PlayingEffects { get { return _playingEffect.Existing(); } }
	public Dictionary<string, string> EffectPathsForAliases { get { return _effectPathsForAliases; } }

	public EffectBase PlayEffect (string effectPath, Vector3 position, bool autostop = false) {
		if (!Singleton<EffectManager>.I) {
			Debug.LogError ("The effect manager not found!", this);
			return null;
		}
		if (string.IsNullOrEmpty (effectPath)) {
			Debug.LogWarning ("The effect path is null or empty.", this);
			return null;
		}

		// A path found as a key in the alias map is replaced by its mapped value; any other path
		// is used unchanged.
		effectPath = _effectPathsForAliases.GetValueOrDefault (effectPath) ?? effectPath;

		EffectBase effect = null;
		// The finally block pairs this with EndPlayEffect even when creation fails and the method
		// returns early.
		BeginPlayEffect (effectPath);
		try {
			effect = Singleton<EffectManager>.I.CreateEffect (effectPath, position);
			if (!effect) {
				Debug.LogError (string.Format ("The effect `{0}' has not been created.", effectPath), this);
				return null;
			}
			// Auto-destroy is turned off so the effect lives until StopEffect removes it, either
			// explicitly or through the autostop timer.
			effect.EnableAutoDestroy = false;
			if (autostop) {
				this.InvokeAfterSeconds (() => StopEffect (effect), effect.GetMaxDuration ());
			}
			var chaser = effect.GetComponent<Chaser> ();
			if (chaser) {
				// Chasing effects follow this object by default; the chaseTrans overloads retarget
				// them afterwards.
				chaser.Target = _transform;
			}
			_playingEffect.Add (effect);
		}
		finally {
			EndPlayEffect (effectPath);
		}
		return effect;
	}

	/// <summary>
	/// Plays the effect.
	/// </summary>
	/// <returns>The effect.</returns>
	/// <param name="effectPath">Effect path.</param>
	/// <param name="autostop">If set to <c>true</c> autostop.</param>
	public EffectBase PlayEffect (string effectPath, bool autostop = false) {
		return PlayEffect (effectPath, _transform.position, autostop);
	}

	/// <summary>
	/// Plays the effect.
	/// 引数で指定された場所にエフェクトを出す。
	/// </summary>
	/// <param name="effectPath">Effect path.</param>
	/// <param name="position">Position.</param>
	/// <param name="chaseTrans">chaseTrans (Chaseエフェクト用). Chaseエフェクトの場合はPlayer。</param>
	public EffectBase PlayEffect (string effectPath, Vector3 position, Transform chaseTrans) 
	{

		var effect = PlayEffect (effectPath, position, false);
		if (!effect) {
			return null;
		}

		var chaser = effect.GetComponent<Chaser> ();

		if (chaser) {
			// Chaseエフェクトの場合Targetにplayerを設定。
			chaser.Target = chaseTrans;
			// Here the position acts as an offset from chaseTrans; for example, chaseTrans at
			// (1,0,0) with position (0,2,0) places the effect at (1,2,0).
			effect.transform.position = chaseTrans.position + position;
		}

		return effect;
	}

	/// <summary>
	/// Plays the effect in one shot.
	/// shotout duration and set destroy callback
	/// </summary>
	/// <returns>The effect in one shot.</returns>
	/// <param name="effectPath">Effect path.</param>
	public YieldInstruction PlayEffectOneShot (string effectPath, Vector3 position) {
		var effect = PlayEffect (effectPath, position, false);
		if (!effect) { return null; }
		float wait = effect.GetMaxDuration ();
		// Returns what InvokeAfterSeconds returns for the scheduled stop, or null when the effect
		// was not created.
		return this.InvokeAfterSeconds (() => StopEffect (effect), wait);
	}

	/// <summary>
	/// 自分の位置にエフェクト出す。最大再生時間の後にエフェクト消す
	/// </summary>
	/// <returns>The effect in one shot.</returns>
	/// <param name="effectPath">Effect path.</param>
	public YieldInstruction PlayEffectOneShot (string effectPath) {
		return PlayEffectOneShot (effectPath, _transform.position);
	}

	/// <summary>
	/// Plays the effect in one shot.
	/// 引数で指定された場所にエフェクトを出す。
	///	最大再生時間の後にエフェクトを削除する。
	///	*Chaserエフェクトの場合は後から場所を指定する。
	/// </summary>
	/// <param name="effectPath">Effect path.</param>
	/// <param name="position">Position.</param>
	/// <param name="chaseTrans">chaseTrans (Chaseエフェクト用). Chaseエフェクトの場合はPlayer。</param>
	public YieldInstruction PlayEffectOneShot (string effectPath, Vector3 position, Transform chaseTrans) {
		var effect = PlayEffect (effectPath, position, false); 
		if (!effect) { return null; }

		var chaser = effect.GetComponent<Chaser> ();

		// Unlike the PlayEffect chase overload, this does not move the effect, so position stays
		// absolute.
		if (chaser) {
			// Chaseエフェクトの場合Targetにplayerを設定。
			chaser.Target = chaseTrans;
		}

		float wait = effect.GetMaxDuration ();
		return this.InvokeAfterSeconds (() => StopEffect (effect), wait);
	}

 /// <summary>
 /// Stops the effect.
 /// </summary>
 /// <param name="effect">Effect.</param>
	public void StopEffect (EffectBase effect) {
		if (!Singleton<EffectManager>.I) {
			Debug.LogError ("The effect manager not found!", this);
			return;
		}
		if (!effect) {
			Debug.LogWarning ("The effect is null.", this);
			return;
		}

		// The effect is destroyed before removal, so the set never keeps an entry for a destroyed
		// effect that this method handled.
		Singleton<EffectManager>.I.DestroyEffect (effect);
		_playingEffect.Remove (effect);
	}

	/// <summary>
	/// Clears the effects.
	/// </summary>
	public void ClearEffects () {
		if (!Singleton<EffectManager>.I) {
			Debug.LogError ("The effect manager not found!", this);
			return;
		}
		// The snapshot is required because StopEffect removes entries from the set while the loop
		// runs.
		foreach (var e in _playingEffect.Existing ().ToArray ()) {
			StopEffect (e);
		}
		// This also drops entries that Existing filtered out of the snapshot.
		_playingEffect.Clear ();
	}

	public LoopedEffect GetLoopedEffect (string effectPath, Func<Transform> chasingTarget = null) {
		// Only one LoopedEffect is cached per path, so chasingTarget is used only on the first
		// call for that path; later targets are ignored.
		return _loopedEffects.GetValueOrAddDefault (effectPath, path => {
			var e = new LoopedEffect (this, path);
			if (chasingTarget != null) {
				// Each time the effect starts running, chasingTarget is called anew and the new
				// instance's Chaser is retargeted.
				e.RunningChanged += (sender, ev) => {
					if (e.IsRunning) {
						var chaser = e.EffectInstance.GetComponent<Chaser> ();
						if (chaser) {
							var trans = chasingTarget ();
							chaser.ChangeTarget (trans);
						}
					}
				};
			}
			return e;
		});
	}

	/// <summary>
	/// Empty hooks that subclasses can override around effect creation.
	/// </summary>
	protected virtual void BeginPlayEffect (string effectPath) {
	}

	protected virtual void EndPlayEffect (string effectPath) {
	}

	protected virtual void Awake() {
		_transform = transform;
	}

	protected virtual void OnDestroy () {
		// Without a manager, nothing can be destroyed, so the tracking set is only emptied.
		if (Singleton<EffectManager>.I) {
			ClearEffects ();
		} else {
			_playingEffect.Clear ();
		}
	}

}
