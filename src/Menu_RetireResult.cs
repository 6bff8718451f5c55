/*
 * Shows the game-over panel. Opening it resets the panel to its parent's origin. With the
 * "Default" animation, it drops the logo from y=550 to y=150 with a bounce over 1.5 seconds, then
 * tilts the logo 20 degrees in 0.2 seconds. Each step is chained through iTween's oncomplete
 * message to this object.
 */
using UnityEngine;

public class Menu_RetireResult : EX2D_GUIController {



	public exSprite GameOverLogo;
	public override void Open(string animationName){
		base.Open(animationName);
	}
	public override void Close(string animationName){
		base.Close (animationName);
	}


	protected override void PlayOpenAnimation(string animationName){
		base.PlayOpenAnimation(animationName);
		
		gameObject.transform.localPosition = Vector3.zero;
		
		if(animationName.Equals("Default")){
			GameOverLogo.gameObject.transform.localPosition = new Vector3(0,550,5);
			GameOverLogo.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
			// ignoretimescale lets the slide play even while Time.timeScale is 0.
			iTween.MoveTo(GameOverLogo.gameObject,iTween.Hash("ignoretimescale",true,"position",new Vector3(0,150,5),"time",1.5f,"delay",0.0f,"islocal",true,"easetype",iTween.EaseType.easeOutBounce,"oncompletetarget",this.gameObject,"oncomplete","OnFinishLogoSlide"));
		}

	}
	
	/// <summary>
	/// iTween calls this by name when the slide ends; the rotation is zeroed first so the tilt
	/// starts from upright.
	/// </summary>
	private void OnFinishLogoSlide(){
		GameOverLogo.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
		iTween.RotateTo(GameOverLogo.gameObject,iTween.Hash("ignoretimescale",true,"islocal",true,"rotation",new Vector3(0,0,20),"time",0.2f,"oncompletetarget",this.gameObject,"oncomplete","OnFinishLogoRotate"));
	}
	

	public override void OnOpened(){
		base.OnOpened();
	}
	
	protected override void PlayCloseAnimation(string animationName){
		base.PlayCloseAnimation(animationName);
		// OnClosed is called at once, so closing has no delay here.
		OnClosed();
	}
	
	public override void OnClosed(){
		base.OnClosed();
	}

	public override void OnButtonPressed( EX2D_Button iButton )
	{
		switch (iButton.name) {
		case "Replay":
			break;
		case "Circle":
			break;
		case "Home":
			break;
		default:
			break;
		}	
	}

}
