/*
 * Singleton entry point that creates one holder object under itself for each effect request and
 * starts it. The holder's completion callback runs the caller's onCompleted first and then
 * destroys the holder object, so each request cleans up after itself.
 */
using UnityEngine;

public class UIEventEffectPlayer : Singleton<UIEventEffectPlayer>
{
	protected override void Initialize()
	{
		
	}
	
	public void ShowEffect (IUIEventEffectBase animationEffect, System.Action onCompleted = null)
	{
		var holder = CreateHolder(animationEffect, onCompleted);
		holder.ShowEffect(animationEffect);
	}

	public void ShowEffectWithDownload(IUIEventEffectBase animationEffect,
	                                   System.Action onCompleted = null,
															       System.Action onDownloadStarting = null,
															       System.Action onDownloadFinished = null)
	{
		var holder = CreateHolder(animationEffect, onCompleted, onDownloadStarting, onDownloadFinished);
		holder.ShowEffectWithDownload(animationEffect);
	}

	private UIEventEffectHolder CreateHolder(IUIEventEffectBase animationEffect,
	                                         System.Action onCompleted = null,
		                                       System.Action onDownloadStarting = null,
		                                       System.Action onDownloadFinished = null)
	{
		// Each call creates a new object named after the effect's runtime type, so effects running
		// at the same time get separate holders.
		var go = new GameObject(animationEffect.GetType().ToString(), typeof(UIEventEffectHolder));
		var holder = go.GetComponent<UIEventEffectHolder>();
		holder.transform.parent = this.transform;
		holder.transform.ClearLocal();

		holder.OnDownloadStarting = onDownloadStarting;
		holder.OnDownloadFinished = onDownloadFinished;
		// The caller's callback runs before Destroy, which removes the holder object at the end of
		// the frame.
		holder.OnCompleted = () =>
		{
			if (onCompleted != null) onCompleted();
			OnCompleted(holder);
		};

		return holder;
	}

	private void OnCompleted(UIEventEffectHolder holder)
	{
		GameObject.Destroy(holder.gameObject);
	}
}
