/*
 * Runs a pop-up dialog with a title, a wrapped description and optional forward and back buttons.
 * OnOpened hides each button with no callback, centres the other, and scales the dialog in. A
 * press picks the callback, and Close runs it only after the scale-out finishes. A dialog with
 * neither callback closes on any click or touch.
 */
using System;
using UnityEngine;

public class Menu_ActionDialog : EX2D_GUIController
{
	#region GUI Inspector Variable
	[SerializeField] EX2D_Button forwardButton;
	[SerializeField] EX2D_Button backButton;
	[SerializeField] TextMesh titleText;
	[SerializeField] TextMesh descText;
	[SerializeField] exSprite bg;
	#endregion
	
	Vector3 originForwardPos;
	Vector3 originBackPos;
	System.Action onForward;
	System.Action onBack;
	/// <summary>
	/// Runs once after closing, and outlives OnButtonPressed clearing the other two callbacks.
	/// </summary>
	System.Action onClose;

	public struct Param
	{
		public string title;
		public string description;
		public System.Action onForward;
		public System.Action onBack;
	}

	#region Click
	public override void OnButtonPressed(EX2D_Button iButton)
	{
		Debug.Log("Button Pressed " + iButton.name);
		
		if (iButton.name == forwardButton.name)
		{
			// Keeps any earlier onClose when the pressed button has no callback.
			onClose = onForward ?? onClose;
			Close();
		}
		else if(iButton.name == backButton.name)
		{
			onClose = onBack ?? onClose;
			Close();
		}
		
		// Cleared whichever button was pressed; onClose still holds the chosen callback.
		onForward = null;
		onBack = null;
	}

	#endregion

    protected override void OnUpdateSub()
    {
		if (GetState() == State.Opened)
		{
			if (onForward == null && onBack == null)
			{
                // Only a dialog with no callbacks dismisses on a tap anywhere.
                if (Input.GetMouseButtonUp(0) || Input.touchCount > 0) Close();
			}
		}
    }

	public Param GetCurrentParam()
	{
		// description holds the decoded, wrapped text as shown, not the original argument.
		return new Param()
		{
			title = titleText.text,
			description = descText.text,
			onForward = onForward,
			onBack = onBack
		};
	}

	public void OnOpenWithParam(Param p)
    {
		OnOpenWithAction(p.onForward, p.onBack, p.title, p.description);
    }
    
    public void OnOpenWithAction(Action onForward = null, Action onBack = null, string title = null, string description = null)
    {
        // Zero in both means not yet captured, so the layout is recorded on the first open.
        if (originForwardPos == Vector3.zero && originBackPos == Vector3.zero)
        {
            originForwardPos = forwardButton.transform.localPosition;
            originBackPos = backButton.transform.localPosition;
        }

        if (bg) bg.renderer.enabled = false;
		// Starts at zero scale; OnOpened scales it up.
		transform.localScale = Vector3.zero;

		this.onForward = onForward;
		this.onBack = onBack;
		
		TextWordWrapper textWrapper = descText.GetComponent<TextWordWrapper>();
		descText.text = textWrapper.WrapText(GameString.DecodeString(description));
		titleText.text = title;

        base.Open("None");
    }
	
	public override void OnOpened()
    {
        ResetButtonPosition();

        if (onForward == null)
        {
            forwardButton.gameObject.SetActive(false);
			// Shifts the back button by minus its x, to x 0, so it sits alone in the centre.
			backButton.transform.localPosition = backButton.transform.localPosition.AddX(-backButton.transform.localPosition.x);
        }
        else
        {
            forwardButton.gameObject.SetActive(true);
        }

        if (onBack == null)
        {
            backButton.gameObject.SetActive(false);
            forwardButton.transform.localPosition = forwardButton.transform.localPosition.AddX(-forwardButton.transform.localPosition.x);
        }
        else
        {
            backButton.gameObject.SetActive(true);
        }
        if (bg) bg.renderer.enabled = true;
		iTween.ScaleTo(gameObject, iTween.Hash
		               (
							"scale", Vector3.one,
							"easetype", iTween.EaseType.easeOutBack,
							"time", 0.2f,
							"oncomplete", (Action)(() =>
							                       {
								// Base OnOpened runs only after the 0.2-second scale-in completes.
								base.OnOpened();
							})
		               ));
	}
	
	public override void Close(string animationName = "None")
    {
		if (bg) bg.renderer.enabled = false;
		iTween.ScaleTo(gameObject, iTween.Hash
		               (
							"scale", Vector3.zero,
							"easetype", iTween.EaseType.easeOutBack,
							"time", 0.2f,
							"oncomplete", (Action)(() =>
							{
							    // Restores positions and visibility, so the next open starts from
							    // the captured layout.
							    ResetButtonPosition();
							    base.OnClosed();
								// Runs the chosen callback once, after base.OnClosed, then clears
								// it.
								if (onClose != null)
								{
									onClose();
									onClose = null;
								}
							})
		               ));
    }

    private void ResetButtonPosition()
    {
        forwardButton.transform.localPosition = originForwardPos;
        backButton.transform.localPosition = originBackPos;
		forwardButton.gameObject.SetActive(true);
		backButton.gameObject.SetActive(true);
    }
}
