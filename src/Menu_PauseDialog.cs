/*
 * Pause dialog that pops in by scaling up from zero; its other overrides defer to Dialog.
 */
using UnityEngine;

public class Menu_PauseDialog : Dialog
{
	public bool IsOnEscape;

	/// <summary>
	/// OnOpened runs before the 0.2-second ease-out-back tween starts, not after it finishes.
	/// </summary>
	protected override void PlayOpenAnimation (string animationName){
		OnOpened ();
		transform.localScale = Vector3.zero;
		iTween.ScaleTo (this.gameObject, iTween.Hash ("scale", Vector3.one, "easetype", iTween.EaseType.easeOutBack, "time", 0.2f));
	}

	public override void OnEscape ()
	{
		base.OnEscape ();
	}

	public override void Open (string animationName)
	{
		base.Open (animationName);
	}

	public override void Close (string animationName)
	{
		base.Close (animationName);
	}
}
