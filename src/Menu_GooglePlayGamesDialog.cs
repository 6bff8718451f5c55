/*
 * Asks the player to sign in to Google Play Games. Opening stores a close callback. Login either
 * starts the native sign-in and closes, or, if the achievement service is unavailable, shows an OK
 * message and closes after it. Each close goes through OnEscape and OnClosed, which runs the
 * stored callback.
 */
using UnityEngine;
using System;

public class Menu_GooglePlayGamesDialog : EX2D_GUIController
{

	private Action onClosed;
	
	[SerializeField]
	private EX2D_Button buttonLogin;
	[SerializeField]
	private EX2D_Button buttonClose;

	private void Awake(){

		// The buttons call these handlers directly, not through OnButtonPressed.
		buttonLogin.SetOnPressedDelegate(OnButtonLoginPressed);
		buttonClose.SetOnPressedDelegate(OnButtonClosePressed);
	}
	
	public void OpenGoogleGameServiceDialog(Action onClosed){
		ControllerEnabled = true;
		
		this.onClosed = onClosed;
		
		Open("UpIn");
	}

	private void OnButtonLoginPressed(EX2D_Button btn){

		if (CheckAchievementServiceAvailable())
		{                  
			SigninToAchievementService();
		} else {

			// Input stays off while the message dialog is up and is turned back on in its
			// callback, just before closing.
			ControllerEnabled = false;
		
			Dialog.Open("None", GameString.GetString(Message.Common_msg.GOOGLE_PLUS_SERVICE_APP_NOT_INSTALLED), EX2D_DialogType.OK, (EX2D_DialogButtonType btnType) => {
				ControllerEnabled = true;

				OnEscape();
			}, null);
		}
	}

	private void OnButtonClosePressed(EX2D_Button btn){
		
		OnEscape();
	}

	private bool CheckAchievementServiceAvailable(){

		return NetworkNative.isAchievementServiceAvailable();
	}

	private void SigninToAchievementService(){

		GoGoogleSignin();
	}


	private bool CheckGoogleServiceAppIsInstalled(){

		return NetworkNative.isGooglePlayServicesAvailable();
	}

	// サインイン画面へ遷移
	private void GoGoogleSignin()
	{
		// Native 呼び出し
		Native.goGooglePlayGamesSignIn ();

		OnEscape ();
	}

	public override void OnEscape()
	{
		Close("DownOut");
	}

	public override void OnClosed(){

		// The callback is not cleared, so it runs on every close until the next open replaces it.
		if(onClosed!=null){
				
			onClosed();
		}
		
		base.OnClosed();
	}

	protected override void PlayOpenAnimation(string animationName){
		
		base.PlayOpenAnimation(animationName);
		
		// Runs the named transition on this object after the base handling.
		EX2D_GUITransition.ExecAnimation(this.gameObject,animationName);
	}
	
	protected override void PlayCloseAnimation(string animationName){
		
		base.PlayCloseAnimation(animationName);
		
		EX2D_GUITransition.ExecAnimation(this.gameObject,animationName);
	}
}
