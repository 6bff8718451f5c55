/*
 * Pops up a battle dialog with optional forward and back buttons and scales it in and out with
 * iTween. Pressing a button moves that button's action into onClose, which runs only after the
 * scale-out finishes. With no actions, any tap closes the dialog; with auto-forward, the forward
 * action runs after two seconds or on a tap. CloseWhenTurnFinished polls each frame and closes the
 * dialog once the battle leaves the turn and state it was started in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Menu_ChangeCharacterDialog : EX2D_GUIController
{
	private int turn_no;
	#region Serialize Fields

	[SerializeField]
	EX2D_Button forwardButton;

	[SerializeField]
	EX2D_Button backButton;

	[SerializeField]
	TextMesh titleText;

	[SerializeField]
	TextMesh descText;

	[SerializeField]
	exSprite bg;

	[SerializeField]
	exSpriteBorder frame;

	#endregion

	public override void OnButtonPressed(EX2D_Button iButton)
	{
		Debug.Log("Button Pressed " + iButton.name);
		if (iButton.name == forwardButton.name) {
			// The chosen action becomes the close callback, falling back to the existing one when
			// it is null, so it runs after the scale-out completes.
			onClose = onForward ?? onClose;
			Close();
		} else if (iButton.name == backButton.name) {
			onClose = onBack ?? onClose;
			Close();
		}
		// Both actions are cleared on any press, so OnUpdateSub's tap-to-close branch applies
		// afterwards.
		onForward = null;
		onBack = null;
	}
	
	protected override void OnUpdateSub()
	{
		if (GetState() == State.Opened && onForward == null && onBack == null) {
			if (Input.GetMouseButtonUp(0) || Input.touchCount > 0) {
				Close();
			}
		}
		if (auto_forward && CurrentState != State.Closed) {
			// The action is cleared before it is invoked, so the delayed call set up in OnOpened
			// cannot run it a second time.
			if (onForward != null && (Input.touchCount > 0 || Input.GetMouseButtonDown(0))) {
				System.Action action = onForward;
				onForward = null;
				action();
				Close();
			}
		}
	}



	#region Member Function

	Vector3 originForwardPos = Vector3.zero;

	Vector3 originBackPos = Vector3.zero;


	System.Action onForward;
	System.Action onBack;
	System.Action onClose;

	bool auto_forward;

	public void OnOpenWithAction(
		System.Action onForward    = null,
		System.Action onBack       = null,
		string        title        = null,
		string        description  = null,
		bool		  autoforward  = false)
	{
		auto_forward = autoforward;
		// The layout positions are captured only on the first open, while both are still zero.
		// ResetButtonPosition restores them before each layout.
		if (originForwardPos == Vector3.zero && originBackPos == Vector3.zero) {
			originForwardPos = forwardButton.transform.localPosition;
			originBackPos = backButton.transform.localPosition;
		}

		if (bg) {
			bg.renderer.enabled = false;
		}
		// Starts at zero scale so OnOpened can tween it up to full size.
		transform.localScale = Vector3.zero;
		this.onForward     = onForward;
		this.onBack	       = onBack;
		this.descText.text = description;
		this.titleText.text = title;


		base.Open();
		StopCoroutine("_CloseWhenTurnFinished");
	}

	public override void OnOpened()
	{
		ResetButtonPosition();
		if (onForward == null) {
			forwardButton.gameObject.SetActive(false);
			// AddX(-x) moves the remaining button to x = 0 in its parent when its partner is
			// hidden; for example, x = 60 becomes 0.
			backButton.transform.localPosition = backButton.transform.localPosition.AddX(-backButton.transform.localPosition.x);
		}
		if (onBack == null) {
			backButton.gameObject.SetActive(false);
			forwardButton.transform.localPosition = forwardButton.transform.localPosition.AddX(-forwardButton.transform.localPosition.x);
		}
		
		if ((onForward == null && onBack == null) || auto_forward) {
			frame.height = 105;
			frame.Commit();
		} else {
			frame.height = 170;
			frame.Commit();
		}

		if (auto_forward) {
			AIUtil.InvokeAfterSeconds(this, ()=>{
				if (CurrentState != State.Closed && onForward != null) {
					System.Action action = onForward;
					onForward = null;
					action();
					Close();
				}
			}, 2.0f);
			forwardButton.gameObject.SetActive(!auto_forward);
		}

		if (bg) {
			bg.renderer.enabled = true;
		}
		iTween.ScaleTo(this.gameObject, iTween.Hash(
							"scale"     , Vector3.one,
							"easetype"  , iTween.EaseType.easeOutBack,
							"time"      , 0.2f,
							"oncomplete", (System.Action)(()=>{
								// base.OnOpened runs only after the scale-in tween completes.
								base.OnOpened();
							})));
	}
	
	public override void Close(string animationName = "None")
	{
		StopCoroutine("_CloseWhenTurnFinished");
		if (bg) {
			bg.renderer.enabled = false;
		}
		iTween.ScaleTo(this.gameObject, iTween.Hash(
							"scale"     , Vector3.zero,
							"easetype"  , iTween.EaseType.easeOutBack,
							"time"      , 0.2f,
							"oncomplete", (System.Action)(()=>{
								ResetButtonPosition();
								OnClosed();
								if (onClose != null) {
									onClose();
									onClose = null;
								}
							})));
	}

	public bool IsValid {
		get {
			// True while the battle is still on the turn recorded by CloseWhenTurnFinished and is
			// in either the manual-exchange or main-turn state.
			bool ret = turn_no == BattleManager.I.TurnNo;
			ret &= BattleManager.I.State.CurrentStateNo == BATTLE_STATE.MANUAL_EXCHANGE_PLAYERS || BattleManager.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN;
			return ret;
		}
	}

	public void CloseWhenTurnFinished()
	{
		turn_no = BattleManager.I.TurnNo;
		StartCoroutine("_CloseWhenTurnFinished");
	}

	IEnumerator _CloseWhenTurnFinished()
	{
		while(IsValid) {
			yield return null;
		}
		Close();
	}

	void ResetButtonPosition()
	{
		forwardButton.transform.localPosition = originForwardPos;
		backButton.transform.localPosition = originBackPos;
		forwardButton.gameObject.SetActive(true);
		backButton.gameObject.SetActive(true);
	}
	#endregion Member Function
}
