/*
 * Small dialog offering Facebook login or cancel. A caller registers a callback with
 * SetOnFacebookLoggedInDelegate, and the login button starts FacebookService.Login and runs that
 * callback once login completes. Cancel and the escape key just close the panel.
 */
using System;
using UnityEngine;

public class Menu_FacebookLoginDialog : EX2D_GUIController
{
    [SerializeField]
    private EX2D_Button buttonFacebookLogin;

    [SerializeField]
    private EX2D_Button buttonCancel;

    private System.Action onFacebookLoggedin;

    private void Awake()
    {
        this.buttonFacebookLogin.SetOnPressedDelegate(new OnButtonPressedDelegate(this.OnButtonFacebookLoginPressed));
        this.buttonCancel.SetOnPressedDelegate(new OnButtonPressedDelegate(this.OnButtonCancelPressed));
    }

    public void SetOnFacebookLoggedInDelegate(System.Action onLoggedIn)
    {
        this.onFacebookLoggedin = onLoggedIn;
    }

    public override void OnEscape()
    {
        this.ClosePanel("None");
    }

    /// <summary>
    /// The base open handling runs first, then the named transition animation plays on this
    /// dialog's own object, and closing mirrors this.
    /// </summary>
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
    }

    /// <summary>
    /// Drops the stored callback, so a later login from this dialog notifies nobody until a new one
    /// is set.
    /// </summary>
    public void Reset()
    {
        this.onFacebookLoggedin = null;
    }

    private void OnButtonFacebookLoginPressed(EX2D_Button btn)
    {
        FacebookService.Login(delegate()
        {
            if (this.onFacebookLoggedin != null)
            {
                this.onFacebookLoggedin();
            }
        });
    }

    private void OnButtonCancelPressed(EX2D_Button btn)
    {
        this.ClosePanel("None");
    }
}
