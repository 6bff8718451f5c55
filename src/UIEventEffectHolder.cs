/*
 * Instantiates the prefabs that an effect object names, parents them under this object, plays them
 * and reports when they are done. The prefabs load either at once from Resources or asynchronously
 * through ResourceManager; the async path fires download callbacks and re-resolves shaders by
 * name. Both paths store the effect and the destroy flag, then start one coroutine. That coroutine
 * notifies the effect, registers its event observers, runs each prefab's routine in turn, then
 * cancels the observers and fires OnCompleted.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

public class UIEventEffectHolder : MonoBehaviour
{
	[SerializeField]
	public bool setParentLayer = false;
	
	private IUIEventEffectBase animationEffect;
	
	public Action OnCompleted { get;	set; }
	public Action OnDownloadStarting { get; set; }
	public Action OnDownloadFinished { get; set; }
	
	private UIEventMessenger.EventObserver[] observingEvents;
	
	/// <summary>
	/// Overwritten on each ShowEffectImpl call; ShowEffectRoutine reads it as each effect finishes.
	/// </summary>
	private bool destroyOnAnimationFinished = true;
	private bool withDownload = false;
	
	public void ShowEffect(IUIEventEffectBase animationEffect, bool destroyOnAnimationFinished = true)
	{
		var effects = animationEffect.GetEffectAssetPaths()
			.ConvertAll(
				p => Instantiate(Resources.Load(p, typeof(GameObject))) as GameObject);
		if (setParentLayer)
		{
			effects.ForEach(e => e.SetLayer(gameObject.layer));
		}
		
		ShowEffectImpl(animationEffect, destroyOnAnimationFinished, effects);
	}

	public void ShowEffectWithDownload(IUIEventEffectBase animationEffect, bool destroyOnAnimationFinished = true)
	{
		if (OnDownloadStarting != null) OnDownloadStarting();
		
		var commands = new List<LoadCommand>();
		foreach(var path in animationEffect.GetEffectAssetPaths())
		{
			commands.Add(new LoadCommand(path));
		}
		
		Singleton<ResourceManager>.I.Load(commands, (holders) =>
		{
			if (OnDownloadFinished != null) OnDownloadFinished();
			
			var effects = new List<GameObject>();
			foreach(var holder in holders)
			{
				var go = holder.Value.Resource as GameObject;
				// Holders whose resource is not a GameObject are skipped, so the effect list can
				// be shorter than the path list.
				if(go == null) continue;
				
				var effect = Instantiate(go) as GameObject;
				if (setParentLayer)
				{
					effect.SetLayer(gameObject.layer);
				}
				
				foreach(var r in effect.GetComponentsInChildren<Renderer>(true))
				{
					// Looks up each shared material's shader again by name; because the material
					// is shared, the change reaches every object that uses it.
					r.sharedMaterial.shader = Shader.Find(r.sharedMaterial.shader.name);
				}
				
				effects.Add(effect);
			}
			
			ShowEffectImpl(animationEffect, destroyOnAnimationFinished, effects);
		});
	}
	
	private void ShowEffectImpl(IUIEventEffectBase animationEffect, bool destroyOnAnimationFinished, List<GameObject> effects)
	{
		this.animationEffect = animationEffect;
		this.destroyOnAnimationFinished = destroyOnAnimationFinished;
		StartCoroutine(IEShowEffect(effects));
	}
	
	private IEnumerator IEShowEffect(List<GameObject> effects)
	{
		var coroutines = effects.ConvertAll(
				e =>( ShowEffectRoutine(e))
			);
		
		animationEffect.OnEffectPlaying();
		RegisterAnimationEvent();
		
		// Select is lazy, so each routine starts only when the loop reaches it and the loop waits
		// for it; the effects therefore play one after another, not all at once.
		foreach(var c in coroutines.Select(x => StartCoroutine(x)))
		{
			yield return c;	
		}
		
		Complete();
	}
	
	private IEnumerator ShowEffectRoutine(GameObject effect)
	{
		// A null effect ends at once, so the sequence moves on to the next one.
		if(effect == null) yield break;
		
		effect.transform.parent = transform;
		effect.transform.ClearLocal();
		
		animationEffect.OnEffectObjectInstantiated(effect);
		
		var anim = effect.GetComponent<UIAnimationBase>();
		if(anim)
		{
			yield return anim.Play();
		}

		
		var recievers = effect.GetComponentsInChildren<AnimationEventReceiver>();
		// Waits only on animations exposed by UIAnimationEventRegisterer events on receivers in
		// the effect or its children, one after another.
		var waits = recievers
							.SelectMany(r => r.GetRegisteredEvents())
							.Where(e => e is UIAnimationEventRegisterer)
							.Cast<UIAnimationEventRegisterer>()
							.Select(u => u.GetAnimation().WaitToFinish());
		
		foreach(var wait in waits)
		{	
			yield return wait;
		}
		
		if(destroyOnAnimationFinished)
				Destroy(effect);
	}
	
	private void Complete()
	{
		UnregisterAnimationEvent();
		
		animationEffect.OnEffectFinishing();
		
		if (OnCompleted != null) OnCompleted();
	}
	
	private void RegisterAnimationEvent()
	{
		observingEvents = animationEffect.RegisterAnimationEvent();
	}
	
	private void UnregisterAnimationEvent()
	{
		if (observingEvents != null)
		{
			foreach (var o in observingEvents)
			{
				o.Cancel();
			}
			observingEvents = null;
		}
	}
}
