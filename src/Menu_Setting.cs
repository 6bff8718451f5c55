/*
 * Settings panel for BGM and sound effects, backed by flags on Singleton<Sounds>. Each setting has
 * an On and an Off button, and one of each pair is active to show the current flag. Pressing the
 * visible button flips its flag. Open and close play the named EX2D_GUITransition animation, and
 * escape closes with "DownOut".
 */
using UnityEngine;

public class Menu_Setting : EX2D_GUIController {

	public GameObject ButtonSEOn;
	public GameObject ButtonSEOff;
	public GameObject ButtonBGMOn;
	public GameObject ButtonBGMOff;
	
	public override void Open(string animationName){
		base.Open(animationName);
		AssignSettingsToButton();
	}
	
	protected override void PlayOpenAnimation(string animationName){
		base.PlayOpenAnimation(animationName);
		
		EX2D_GUITransition.ExecAnimation(gameObject, animationName);
	}
	
	protected override void PlayCloseAnimation(string animationName){
		base.PlayCloseAnimation(animationName);
		
		EX2D_GUITransition.ExecAnimation(gameObject, animationName);
	}
	
	
	/// <summary>
	/// Rebuilds both pairs from the flags, so the buttons cannot drift from the sound state.
	/// </summary>
	public void AssignSettingsToButton() {
		if (Singleton<Sounds>.I.m_IsBGMEnabled) {
			ButtonBGMOn.SetActiveRecursively(true);
			ButtonBGMOff.SetActiveRecursively(false);
		}
		else {
			ButtonBGMOn.SetActiveRecursively(false);
			ButtonBGMOff.SetActiveRecursively(true);
		}
		
		if (Singleton<Sounds>.I.m_IsSEEnabled) {
			ButtonSEOn.SetActiveRecursively(true);
			ButtonSEOff.SetActiveRecursively(false);
		}
		else {
			ButtonSEOn.SetActiveRecursively(false);
			ButtonSEOff.SetActiveRecursively(true);
		}
		
		
	}

	public override void OnButtonPressed( EX2D_Button iButton )
	{
		switch (iButton.name) {
		// "BGMOff" is the button shown while music is disabled, so pressing it enables music and
		// starts the menu track; "BGMOn" does the reverse and stops playback.
		case "BGMOff":
			Singleton<Sounds>.I.m_IsBGMEnabled = true;
			Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Menu_DL);
			break;
			
		case "BGMOn":
			Singleton<Sounds>.I.m_IsBGMEnabled = false;
			Singleton<Sounds>.I.StopBGM();
			break;
			
		case "SEOff":
			Singleton<Sounds>.I.m_IsSEEnabled = true;
			break;
			
		case "SEOn":
			Singleton<Sounds>.I.m_IsSEEnabled = false;
			break;
			
		case "Close":
			OnEscape();
			break;
		default:
			break;
		}
		// Runs after every press, including unknown names and Close, so the visible buttons always
		// match the flags.
		AssignSettingsToButton();
	}


	public override void OnEscape () {
		base.OnEscape ();
		Close("DownOut");
	}
}
