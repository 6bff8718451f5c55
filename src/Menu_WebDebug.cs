/*
 * Opens an in-app web view when the menu opens. It sets the session cookie for the game host and
 * loads that host's debug API list page. The view fills a rectangle given as screen fractions by
 * WebViewViewport. Escaping, or pressing the button named Close, hides and destroys the web view
 * before closing the menu. A new WebViewObject is created on every open.
 */
using System.Security.Cryptography;
using UnityEngine;

public class Menu_WebDebug : EX2D_GUIController
{
    public Rect WebViewViewport;
    public WebViewObject webViewObject;
    
    public override void Open(string animationName)
    {
        base.Open(animationName);
    }

    protected override void PlayOpenAnimation(string animationName)
    {
        base.PlayOpenAnimation(animationName);
    }

    public override void Close(string animationName)
    {
        base.Close(animationName);
    }

    protected override void PlayCloseAnimation(string animationName)
    {
        base.PlayCloseAnimation(animationName);
    }

    public override void OnClosed()
    {
        base.OnClosed();
    }

    public override void OnOpened()
    {
        base.OnOpened();

        webViewObject =
            (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
        // Messages sent from page JavaScript are only written to the log.
        webViewObject.Init(msg =>
        {
            Debug.Log(string.Format("CallFromJS[{0}]", msg));
        });

        // Sets the same cookie name and value the cookie manager holds, so the page is loaded as
        // the current session.
        webViewObject.SetCookie(HTTP.GetHost(), Singleton<CookieManager>.I.getPtCookieName(), Singleton<CookieManager>.I.GetPtCookieValue());

        // URL
        webViewObject.LoadURL("http://" + HTTP.GetHost() + "/debug/apilist");
        webViewObject.SetVisibility(true);

        // 表示域
        webViewObject.SetMargins(
            (int)(WebViewViewport.x * Screen.width),
            (int)(WebViewViewport.y * Screen.height),
            (int)((1 - WebViewViewport.width - WebViewViewport.x) * Screen.width),
            (int)((1 - WebViewViewport.height - WebViewViewport.y) * Screen.height)
            );
    }

    protected override void OnUpdateSub()
    {
        base.OnUpdateSub();
    }

    public void UpdateLeftTime()
    {
    }

    public override void OnEscape()
    {
        // The null check lets a second escape close the menu without touching an already destroyed
        // view.
        if (webViewObject != null)
        {
            webViewObject.SetVisibility(false);
            Destroy(webViewObject.gameObject);
            webViewObject = null;
        }

        Close("None");
    }

    public override void OnButtonTouched(EX2D_Button iButton)
    {
        base.OnButtonTouched(iButton);
        switch (iButton.name)
        {
            case "Close":
                OnEscape();
                break;
        }
    }
}
