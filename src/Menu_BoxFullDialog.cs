/*
 * Offers three choices when the box is full (disintegrate, extend the box, cancel) and forwards
 * each press to a delegate set by SetDelegates; escape acts like cancel. The BoxExtend component
 * on the extend button is bound to this dialog in Awake, can be rebound with
 * SetParentGUIController, and receives bgMaskColliderLayer on every open. Reset clears all three
 * delegates, so a reused dialog ignores presses until they are set again.
 */
using System;
using UnityEngine;
using MiniJSON;

public class Menu_BoxFullDialog : EX2D_GUIController
{

	#region Serialize Fields

	[SerializeField]
	private EX2D_Button buttonDisintegration;

	[SerializeField]
	private EX2D_Button buttonBoxExtend;

	[SerializeField]
	private EX2D_Button buttonCancel;

	#endregion


	#region Constructor/Destructor

	#endregion


	#region Callback fron Unity

	void Awake()
	{
		buttonDisintegration.SetOnPressedDelegate(OnButtonDisintegrationPressed);
		buttonBoxExtend.SetOnPressedDelegate(OnButtonBoxExtendPressed);
		buttonCancel.SetOnPressedDelegate(OnButtonCancelPressed);

		buttonBoxExtend.GetComponent<BoxExtend>().SetGUIControler(this);
	}

	#endregion


	#region Member Functions

	private Action onButtonDisintegrationPressed;
	private Action onButtonBoxExtendPressed;
	private Action onButtonCancelPressed;

	/// <summary>
	/// Layer handed to BoxExtend in OnOpened; set it before opening for it to apply on that open.
	/// </summary>
	public LayerMaskDef bgMaskColliderLayer = LayerMaskDef.GUI;

	public void SetDelegates(Action onButtonDisintegrationPressed, Action onButtonBoxExtendPressed,
		Action onButtonCancelPressed)
	{
		this.onButtonDisintegrationPressed = onButtonDisintegrationPressed;
		this.onButtonBoxExtendPressed = onButtonBoxExtendPressed;
		this.onButtonCancelPressed = onButtonCancelPressed;
	}

	/// <summary>
	/// Replaces the binding made in Awake, so it has to be called after Awake or Awake will
	/// overwrite it.
	/// </summary>
	public void SetParentGUIController(EX2D_GUIController guiController)
	{
		buttonBoxExtend.GetComponent<BoxExtend>().SetGUIControler(guiController);
	}

	public override void OnEscape()
	{
		if (onButtonCancelPressed != null)
		{
			onButtonCancelPressed();
		}
	}

	protected override void PlayOpenAnimation(string animationName)
	{
		base.PlayOpenAnimation(animationName);
		EX2D_GUITransition.ExecAnimation(gameObject, animationName);
	}

	protected override void PlayCloseAnimation(string animationName)
	{
		base.PlayCloseAnimation(animationName);
		EX2D_GUITransition.ExecAnimation(gameObject, animationName);
	}

	public override void OnOpened()
	{
		base.OnOpened();
		buttonBoxExtend.GetComponent<BoxExtend>().bgMaskColliderLayer = bgMaskColliderLayer;
	}

	public void Reset()
	{
		onButtonDisintegrationPressed = null;
		onButtonBoxExtendPressed = null;
		onButtonCancelPressed = null;
	}

	#endregion Member Function

	#region Button Delegate

	private void OnButtonDisintegrationPressed(EX2D_Button btn)
	{
		if (onButtonDisintegrationPressed != null)
		{
			onButtonDisintegrationPressed();
		}
	}

	private void OnButtonBoxExtendPressed(EX2D_Button btn)
	{
		if (onButtonBoxExtendPressed != null)
		{
			onButtonBoxExtendPressed();
		}
	}

	private void OnButtonCancelPressed(EX2D_Button btn)
	{
		if (onButtonCancelPressed != null)
		{
			onButtonCancelPressed();
		}
	}

	#endregion
}
