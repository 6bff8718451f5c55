using UnityEngine;
using System;

public class AllSlingStartButton : MonoBehaviour
{
	public GameObject HandshakeGem;
	
	public void ResetCollider()
	{
		collider.enabled = true;
	}
	
	public void Finish(Action completionHandler)
	{
		// Turned off first so taps during the 0.4 s fade are ignored.
		collider.enabled = false;
		var targets = new[]{gameObject, HandshakeGem};
		foreach (var fader in UnityUtils.Components<GUIEmissionFader>(targets)) {
			fader.Fade(0f, 1f, .2f, 0f, iTween.EaseType.easeInQuad);
		}
		// The emission fade takes 0.2 s, then the colour fades to transparent over 0.2 s, then the
		// handler runs, 0.4 s in total.
		UnityUtils.InvokeAfterSeconds(this, .2f, () =>
		{
			foreach (var fader in UnityUtils.Components<GUIColorFader>(targets)) {
				fader.Fade(Color.white, new Color(1f, 1f, 1f, 0f), .2f, iTween.EaseType.easeOutQuad);
			}
			UnityUtils.InvokeAfterSeconds(this, .2f, () =>
			{
				completionHandler();
			});
		});
	}
	
	void OnGUIClick()
	{
		// Only the player whose coop turn it is can press. Menu input stays locked until the fade
		// ends.
		if (Singleton<CoopManager>.I.IsCoop && Singleton<CoopManager>.I.IsMyTurn()) {
			GUIManager.GetMenu<Menu_FaceInGame>(false).InputLocker.Lock(this);
			Finish(() =>
			{
				GUIManager.GetMenu<Menu_FaceInGame>(false).InputLocker.Unlock(this);
				// Checked again after the fade, since coop state may have changed during it.
				if (Singleton<CoopManager>.I.IsCoop && AllSlingSkillManager.I.IsReadyForInvoke()) {
					AllSlingSkillManager.I.BeginAllSlingSkill(true);
				} else {
					Debug.LogWarning("Cannot start All-sling-skill because this battle is not COOP.", this);
				}
			});
		}
	}
}
