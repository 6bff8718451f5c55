/*
 * Dialog with four stamina-related actions: request stamina through Facebook, log in to Facebook,
 * use gems, or cancel. Which of the request and login buttons is visible follows the current login
 * state, checked on open and again after a login completes. The request button calls
 * FacebookService directly and closes the dialog. The gem and cancel buttons only run the actions
 * the caller passes to SetDelegates.
 */
using System;
using UnityEngine;

public class Menu_FacebookStaminaDialog : EX2D_GUIController
{
    [SerializeField]
    private EX2D_Button buttonRequest;

    [SerializeField]
    private EX2D_Button buttonFacebookLogin;

    [SerializeField]
    private EX2D_Button buttonUseGem;

    [SerializeField]
    private EX2D_Button buttonCancel;

    private System.Action onButtonRequestPressed;

    private System.Action onButtonUseGemPressed;

    private System.Action onButtonCancelPressed;

    public LayerMaskDef bgMaskColliderLayer = LayerMaskDef.GUI;

    private void Awake()
    {
        buttonRequest.SetOnPressedDelegate(new OnButtonPressedDelegate(OnButtonRequestPressed));
        buttonFacebookLogin.SetOnPressedDelegate(new OnButtonPressedDelegate(OnButtonFacebookLoginPressed));
        buttonUseGem.SetOnPressedDelegate(new OnButtonPressedDelegate(OnButtonUseGemPressed));
        buttonCancel.SetOnPressedDelegate(new OnButtonPressedDelegate(OnButtonCancelPressed));
    }

    public void SetDelegates(System.Action onButtonRequestPressed, System.Action onButtonUseGemPressed, System.Action onButtonCancelPressed)
    {
        this.onButtonRequestPressed = onButtonRequestPressed;
        this.onButtonUseGemPressed = onButtonUseGemPressed;
        this.onButtonCancelPressed = onButtonCancelPressed;
    }

    public override void OnEscape()
    {
        Close("None");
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
        UpdateButtons();
    }

    /// <summary>
    /// Exactly one of the two buttons is active: request when logged in, login otherwise.
    /// </summary>
    private void UpdateButtons()
    {
        var isLoggedIn = FacebookService.IsLoggedIn;
        buttonRequest.gameObject.SetActive(isLoggedIn);
        buttonFacebookLogin.gameObject.SetActive(!isLoggedIn);
    }

    private void OnButtonRequestPressed(EX2D_Button btn)
    {
        FacebookService.RequestStamina();
        Close("None");
    }

    private void OnButtonFacebookLoginPressed(EX2D_Button btn)
    {
        // UpdateButtons is the login completion callback, so after logging in the login button is
        // swapped for the request button without reopening the dialog.
        FacebookService.Login(UpdateButtons);
    }

    private void OnButtonUseGemPressed(EX2D_Button btn)
    {
        if (onButtonUseGemPressed != null)
        {
            onButtonUseGemPressed();
        }
    }

    /// <summary>
    /// Unlike escape, this button does not close the dialog itself, and closing is left to the
    /// caller's action.
    /// </summary>
    private void OnButtonCancelPressed(EX2D_Button btn)
    {
        if (onButtonCancelPressed != null)
        {
            onButtonCancelPressed();
        }
    }
}
