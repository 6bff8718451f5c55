/*
 * Pop-up dialog with up to two buttons, each bound to an optional callback. OnOpenWithAction
 * stores the callbacks and texts and opens the dialog at zero scale. OnOpened hides any button
 * without a callback, centres the one left, sizes the frame and scales the dialog up. A button
 * press or the auto-forward timer closes it with a scale-down tween, after which the chosen
 * callback runs once.
 */
using UnityEngine;

public class Menu_MultiContinueDialog : EX2D_GUIController
{
	[SerializeField] EX2D_Button forwardButton;
	[SerializeField] EX2D_Button backButton;
	[SerializeField] TextMesh titleText;
	[SerializeField] TextMesh descText;
	[SerializeField] exSprite bg;
	[SerializeField] exSpriteBorder frame;
	
	[SerializeField] exSpriteAnimation loadingAnimation;
	[SerializeField] exSprite icon;
	
	Vector3 originForwardPos;
	Vector3 originBackPos;
	
	System.Action onForward;
	System.Action onBack;
	System.Action onClose;

	bool auto_forward;
	
	public override void OnButtonPressed( EX2D_Button iButton )
	{
		Debug.Log("Button Pressed " + iButton.name);
		// With neither callback set the buttons do nothing, and a press after the first one is
		// ignored because both are cleared below.
		if(onForward == null && onBack == null)
		{
			return;
		}
		if(iButton.name == forwardButton.name)
		{
			onClose = onForward;
			Close("None");
		}
		else if(iButton.name == backButton.name)
		{
			onClose = onBack;
			Close("None");
		}
		onForward = null;
		onBack = null;
	}
	
	protected override void OnUpdateSub()
	{
		
	}
	
	public void OnOpenWithAction(System.Action onForward = null, System.Action onBack = null, string title = null, string description = null, bool autoforward = false, bool loadingAnim = false){
		auto_forward = autoforward;
		// Captures the buttons' starting positions on the first call only, while both fields are
		// still zero.
		if(originForwardPos == Vector3.zero && originBackPos == Vector3.zero) {
			originForwardPos = forwardButton.transform.localPosition;
			originBackPos = backButton.transform.localPosition;
		}
		if( bg ) {
			bg.renderer.enabled = false;
		}
		loadingAnimation.gameObject.SetActive(loadingAnim);
		icon.gameObject.SetActive(!loadingAnim);
		
		transform.localScale = Vector3.zero;
		this.onForward = onForward;
		this.onBack = onBack;
		
		descText.text = description;
		titleText.text = title;
		
		Open("None");
	}
	
	public override void OnOpened()
	{
		ResetButtonPosition();
		
		if(onForward == null)
		{
			forwardButton.gameObject.SetActive(false);
			// Setting x to zero centres the remaining back button.
			backButton.transform.localPosition = backButton.transform.localPosition.AddX(-backButton.transform.localPosition.x);
		}

		if(onBack == null)
		{
			backButton.gameObject.SetActive(false);
			forwardButton.transform.localPosition = forwardButton.transform.localPosition.AddX(-forwardButton.transform.localPosition.x);
		}

		// The frame is 105 units when neither callback is set or the dialog forwards itself,
		// otherwise 170.
		if ((onForward == null && onBack == null) || auto_forward) {
			frame.height = 105.0f;
			frame.Commit();
		} else {
			frame.height = 170.0f;
			frame.Commit();
		}

		if (auto_forward) {
			// After 3 seconds this calls onForward if a press has not already cleared it, then
			// closes.
			AIUtil.InvokeAfterSeconds(this,() => {
				if (onForward != null) {
					onForward();
				}
				Close();
			}, 3.0f);
			forwardButton.gameObject.SetActive(!auto_forward);
		}

		if ( bg ) {
			bg.renderer.enabled = true;
		}

		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutBack, "time", 0.2f,"oncomplete",new System.Action(delegate() {
			base.OnOpened();
		})));
	}

	public override void Close(string animationName = "None") 
	{
		if( bg ) {
			bg.renderer.enabled = false;
		}
		loadingAnimation.gameObject.SetActive(false);
		
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "easetype", iTween.EaseType.easeOutBack, "time", 0.2f,"oncomplete",new System.Action(delegate() {
			ResetButtonPosition();
			
			// The tween completion finishes closing, then runs the callback chosen in
			// OnButtonPressed and clears it so it cannot fire twice.
			base.OnClosed();
			if(onClose != null) 
			{
				onClose(); onClose = null;
			}
		})));
	}
	
	void ResetButtonPosition()
	{
		forwardButton.transform.localPosition = originForwardPos;
		backButton.transform.localPosition = originBackPos;
		forwardButton.gameObject.SetActive(true);
		backButton.gameObject.SetActive(true);
	}
}
