/*
 * Dialog that pops in from zero scale and, on escape, closes after a 0.2-second tween.
 */
using UnityEngine;

public class Menu_NoCoinDialog : Dialog
{
	protected override void PlayOpenAnimation( string animationName )
	{
		// OnOpened runs before the scale-up tween starts, not on its completion.
		OnOpened();
		transform.localScale = Vector3.zero;
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutBack, "time", 0.2f));
	}

	public override void OnEscape()
	{
		Debug.Log("ONESCAPE");
		transform.localScale = Vector3.one;
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutBack, "time", 0.2f,"oncomplete","Close","oncompletetarget",gameObject,"oncompleteparams","None"));
	}

	public override void OnClosed()
	{
		base.OnClosed();
	}
}
