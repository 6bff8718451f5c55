/*
 * Drives the shared header bar. Its visible menu is a HeaderMenu instance taken from a prefab
 * locator. A screen claims the header through OpenPanel, which records that screen as owner,
 * places the header at the owner's depth plus an offset, and stores the callbacks used later.
 * Button presses are ignored while there is no owner or while the owner is inactive or disabled.
 * Otherwise, each button name routes to a screen transition, a web view, the stamina station or
 * the achievements list.
 */
using SmoothMoves;
using UnityEngine;

public class Menu_Header : EX2D_GUIController
{
    public System.Action OnCompleteFadeOut;
    public System.Action OnOpenWebview;
    public System.Action OnCloseWebview;
    public System.Action OnOpenAchievement;
    public System.Action OnCloseAchievement;

    [SerializeField]
    private PrefabLocator _notificationBadgeLocator;

    [SerializeField]
    private PrefabLocator _presentCountNotificationBadgeLocator;

    [SerializeField]
    private PrefabLocator _headermenuLocator;

    /// <summary>
    /// Starts with no owner, so presses are ignored until a screen calls OpenPanel; orientation
    /// handling is rooted at this header.
    /// </summary>
    void Awake()
    {
        headerMenu.Initialize();
        headerMenu.SetOwner(null);
        headerMenu.GetComponent<PositionOrientationHandler>().Root = transform;
    }

    public void OpenPanel(EX2D_GUIController owner, System.Action onCompleteFadeOut, System.Action onOpenWebview, System.Action onCloseWebview, System.Action onOpenAchievement, System.Action onCloseAchievement, float offsetZ = 0.0f)
    {
        OpenPanel();
        headerMenu.SetOwner(owner);

        // With a null owner the header keeps its current depth.
        if (owner != null)
        {
            transform.SetZ(owner.transform.position.z + offsetZ);
        }

        // These replace the previous owner's callbacks. The web view and achievement callbacks are
        // null-checked where they are called; OnCompleteFadeOut is passed straight into the
        // transitions.
        OnCompleteFadeOut = onCompleteFadeOut;
        OnOpenWebview = onOpenWebview;
        OnCloseWebview = onCloseWebview;
        OnOpenAchievement = onOpenAchievement;
        OnCloseAchievement = onCloseAchievement;
    }

    public void SetNotificationCount(int presentCount, int messageCount, int newsCount, int staminaCount)
    {
        headerMenu.SetNotificationCount(presentCount, messageCount, newsCount, staminaCount);
    }

    /// <summary>
    /// Hides the base Owner and reports the owner stored on the header menu instead.
    /// </summary>
    public new EX2D_GUIController Owner
    {
        get { return headerMenu.Owner; }
    }

    public NotificationBadge notificationBadge
    {
        get { return headerMenu.NotificationBadge_Menu; }
    }

    public NotificationBadge presentCountNotificationBadge
    {
        get { return headerMenu.NotificationBadge_Present; }
    }

    /// <summary>
    /// Resolved through the locator on every access rather than cached.
    /// </summary>
    public HeaderMenu headerMenu
    {
        get { return _headermenuLocator.GetInstance<HeaderMenu>(); }
    }

    public override void OnButtonPressed(EX2D_Button iButton)
    {
        if (headerMenu.Owner == null)
        {
            return;
        }

        // Blocks presses while the owning screen is inactive in the hierarchy or has its
        // controller disabled.
        if (!headerMenu.Owner.gameObject.activeInHierarchy || !headerMenu.Owner.ControllerEnabled)
        {
            return;
        }
        
        base.OnButtonPressed(iButton);

        switch (iButton.name)
        {
            case "MenuOpenButton":
                onMenuOpenButtonPressed();
                break;

            case "MenuCloseButton":
                onMenuCloseButtonPressed();
                break;

            // The present, config and pub buttons all transition away from the owner with its
            // fade-out callback and the bg_02 background.
            case "MailButton":
                // プレゼント
                Singleton<GUIBgManager>.I.Transition(headerMenu.Owner, GUIManager.GetMenu<Menu_Present>(),
                    OnCompleteFadeOut, null, "bg_02", true, true);
                break;
            case "OtherButton":
                // 設定
                Singleton<GUIBgManager>.I.Transition(headerMenu.Owner, GUIManager.GetMenu<Menu_Config>(),
                    OnCompleteFadeOut, null, "bg_02", true, true);
                break;
            case "PubButton":
                // ギルド申請画面
                Singleton<GUIBgManager>.I.Transition(headerMenu.Owner, GUIManager.GetMenu<Menu_Pub>(), 
                    OnCompleteFadeOut, null, "bg_02", true, true);
                break;
            case "HelpButton":
                //ヘルプ
                if (OnOpenWebview != null)
                {
                    //コールバックある場合、一度コールバック
                    OnOpenWebview();
                }

                // The close callback is reassigned on each press and reads OnCloseWebview when the
                // view closes, so it uses whichever callback is set at that moment.
                GUIManager.GetMenu<Menu_WebView>().OnCloseCallback = () =>
                {
                    if (OnCloseWebview != null)
                    {
                        OnCloseWebview();
                    }
                };

                GUIManager.GetMenu<Menu_WebView>().OpenAsHelp();
                break;
            case "InfoButton":
                //お知らせ
                if (OnOpenWebview != null)
                {
                    OnOpenWebview();
                }

                GUIManager.GetMenu<Menu_WebView>().OnCloseCallback = () =>
                {
                    if (OnCloseWebview != null)
                    {
                        OnCloseWebview();
                    }
                };

                GUIManager.GetMenu<Menu_WebView>().OpenAsNews();
                // Opening the news clears the news badge count to 0.
                headerMenu.SetNewsBadgeCoount(0);
                break;
            case "StaminaButton":
                // The stamina station needs a Facebook login. Without one, a login dialog opens,
                // and after login it closes itself and opens the station.
                if (FacebookService.IsLoggedIn)
                {
                    OpenStaminaStation();
                }
                else
                {
                    Menu_FacebookLoginDialog facebookDialog = GUIManager.GetMenu<Menu_FacebookLoginDialog>();
                    facebookDialog.SetOnFacebookLoggedInDelegate(() => {
                        facebookDialog.ClosePanel();
                        OpenStaminaStation();
                    });
                    facebookDialog.OpenPanel("ScaleIn", true);
                }
                break;

            case "JissekiButton":
                // Achievements are handled only when Property.release is set; otherwise this
                // button does nothing.
                if (Property.release)
                {
                    // When the native achievement service is connected, its list is shown
                    // directly. Otherwise, the owner is told through OnOpenAchievement and a
                    // Google Play Games dialog opens, which runs OnCloseAchievement when it
                    // closes.
                    if (NetworkNative.isAchievementServicesConnected())
                    {
                        NetworkNative.showAchievementsList();
                    }
                    else
                    {
                        if (OnOpenAchievement != null)
                        {
                            OnOpenAchievement();
                        }

                        var dialog = GUIManager.GetMenu<Menu_GooglePlayGamesDialog>();

                        dialog.OpenGoogleGameServiceDialog(() =>
                        {
                            if (OnCloseAchievement != null)
                            {
                                OnCloseAchievement();
                            }
                        });
                    }
                }
                break;
        }
    }

    private void OpenStaminaStation()
    {
        Menu_Home home = GUIManager.GetMenu<Menu_Home>();
        home.OpenStaminaStation();
    }

    private void onMenuOpenButtonPressed()
    {
        // Availability is checked on each open, so the menu's achievement entry matches the
        // current service state.
        headerMenu.IsEnableAchievement = NetworkNative.isAchievementServiceAvailable();
        headerMenu.Open();
    }

    private void onMenuCloseButtonPressed()
    {
        headerMenu.Close();
    }
}
