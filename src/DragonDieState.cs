/*
 * Plays the dragon's death: it ends the looping idle effect, stops and freezes the body and starts
 * the Dead animation. Once the DEAD-tagged state has played through, it swaps the mesh materials
 * to a transparent shader, fades their alpha and deactivates the object.
 */
using System;
using Object = UnityEngine.Object;
using iT = iTween;
using System.Collections;
using UnityEngine;

public class DragonDieState : State_Character_Die
{
	private Dragon _owner;
	
	private Dragon Owner
	{
		get
		{
			// Cast is cached on first use; it yields null if the owner is not a Dragon.
			if (_owner == null)
			{
				_owner = base.Owner as Dragon;
			}
			return _owner;
		}
	}

	public override void OnEnter()
	{
		Owner.EffectPlayer.GetLoopedEffect("IDLE").End();
		Owner.StopRigidbody();
		Owner.FreezeRigidbody();

		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Dead"), true);
		Owner.CacheAnimator.Play(AnimatorHashes.GetHash("Dead"));

		InvokeAfterCoroutineWithinSession(UnityUtils.WaitUntil(this, () =>
		{
			AnimatorStateInfo info = Owner.Animation.AnimatorStateInfo;
			return info.tagHash == AnimatorHashes.GetHash("DEAD") && info.normalizedTime >= 1f;
		}),
		() =>
		{
			SkinnedMeshRenderer renderer = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
			
			// Without a skinned mesh there is nothing to fade, so the object is hidden at once.
			if (renderer == null)
			{
				gameObject.SetActive(false);
				return;
			}

			// Reading renderer.materials gives this renderer its own material instances, so the
			// fade does not alter shared assets.
			Material[] materials = renderer.materials;

			foreach (var material in materials)
			{
				material.shader = Shader.Find("Unlit/Transparent Color Custom");
			}

			Hashtable table = new Hashtable();
			table["from"] = 1.0f;
			table["to"] = 0.0f;
			table["time"] = 0.5f;
			// Alpha goes from 1 to 0 over 0.5 seconds, then the object is deactivated.
			table["onupdate"] = (Action<float>)(val =>
			{
				foreach (var material in materials)
				{
					material.SetColor("_Color", new Color(1, 1, 1, val));
				}
			});
			table["oncomplete"] = (Action)(() =>
			{
				gameObject.SetActive(false);
			});

			iT.ValueTo(gameObject, table);
		});
	}
}
