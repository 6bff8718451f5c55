/*
 * Menu controller that adds no lifecycle behavior of its own; each override calls straight through
 * to EX2D_GUIController.
 */
using UnityEngine;

public class Menu_PlayerDetail : EX2D_GUIController
{
	public override void Open (string animationName)
	{
		base.Open (animationName);
	}
	
	protected override void PlayOpenAnimation (string animationName)
	{
		base.PlayOpenAnimation (animationName);
	}
	
	public override void Close (string animationName)
	{
		base.Close (animationName);
	}
	
	protected override void PlayCloseAnimation (string animationName)
	{
		base.PlayCloseAnimation (animationName);
	}
	
	public override void OnClosed ()
	{
		base.OnClosed ();
	}
	
	protected override void OnUpdateSub()
	{
		base.OnUpdateSub ();
	}
	
	public void UpdateLeftTime()
	{
	}
	
	public override void OnEscape() {
	}
	
	/// <summary>
	/// The base touch handler always runs first. Then "Kuma" calls Native.goDeveloperSite, "Close"
	/// calls the empty OnEscape override, and every other name falls through with no further
	/// effect.
	/// </summary>
	public override void OnButtonTouched(EX2D_Button iButton)
	{
		base.OnButtonTouched(iButton);		
		string name = iButton.name;
		switch(name)
		{
		case "Option":
			break;
		case "Shop":
			break;
		case "Rank":
			break;
		case "Friend":
			break;
		case "Help":
			break;
		case "Kuma":
			Native.goDeveloperSite();
			break;
			
		case "Close":
			OnEscape();
			break;
		default:
			break;
		}
	}
	
}
