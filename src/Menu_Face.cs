/*
 * Keeps the user's basic and extended models up to date and shows them in both the portrait and
 * landscape FaceStatus views. LoadAPIData and every OnUpdateSub tick call RequestModels, which
 * requests /user/my and then /user/myext in sequence. ReflectUserStatus pushes the models to both
 * views only when both are present, and it also loads the rating badge icon when its path or
 * version changes. The isRequesting flag keeps refreshes from overlapping.
 */
using UnityEngine;

/// <summary>
/// ホームメニュー画面上部の「キャラクター」「コイン」「スノーオーブ」等の表示をします.
/// AP(体力)の回復も行います.
/// </summary>
public class Menu_Face : EX2D_GUIController
{
#region Variables
    /// <summary>
    /// ユーザーの情報を取得中。
    /// </summary>
    private bool isRequesting;

    /// <summary>
    /// ランキング報酬受取状態によって表示されるバッジアイコン.
    /// </summary>
    private Texture2D m_ratingIcon;

    /// <summary>
    /// 読み込み用バージョン番号.
    /// </summary>
    private int m_ratingIconVersion;

    /// <summary>
    /// バッジアイコンパス.
    /// </summary>
    private string m_setRatingIconPath = string.Empty;

    /// <summary>
    /// 縦持機画面用のステータス表示クラス.
    /// </summary>
    [SerializeField]
    private FaceStatus m_Status_Portlait;

    /// <summary>
    /// 横持機画面用のステータス表示クラス.
    /// </summary>
    [SerializeField]
    private FaceStatus m_Status_Landscape;

    /// <summary>
    /// キャンペーンのタイマー制御クラス.
    /// </summary>
    [SerializeField]
    private CampaignTimer m_CampainTimer;

    /// <summary>
    /// ユーザーの基本情報.
    /// </summary>
    private MyModel m_MyModel;

    /// <summary>
    /// ユーザーの拡張情報.
    /// </summary>
    private MyExtModel m_MyExtModel;
#endregion

#region Methods
    /// <summary>
    /// 初期化処理.
    /// </summary>
    void Awake()
    {
    }


    /// <summary>
    /// キャンペーンのタイマー表示.
    /// </summary>
    public void EnableCampaignTimer(bool enable)
    {
        // Only forwards the flag to the campaign timer.
        m_CampainTimer.Enable(enable);
    }

    /// <summary>
    /// Refreshes on every update tick. isRequesting is the only throttle, so the next request pair
    /// starts as soon as the previous one completes.
    /// </summary>
    protected override void OnUpdateSub()
    {
        Refresh();
    }

    /// <summary>
    /// API経由でデータを読み込みます.
    /// </summary>
    protected override void LoadAPIData()
    {
        ++m_ConnectCount;

        this.RequestModels(() =>
        {
            ++m_LoadSuccessCount;
        });
    }

    /// <summary>
    /// ユーザー情報更新を行います.
    /// </summary>
    /// <param name="onCompleted"></param>
    private void RequestModels(System.Action onCompleted)
    {
        // ユーザー情報を取得
        Singleton<HTTPRequest2>.I.RequestAPI<UserMyModel>("/user/my", (mymodel) =>
        {
            // /user/myext is requested only after this response arrives, so the two models are
            // always fetched in order.
            m_MyModel = mymodel.my;

            // 追加ユーザー情報を取得
            Singleton<HTTPRequest2>.I.RequestAPI<UserMyExtModel>("/user/myext", (myext) =>
            {
                m_MyExtModel = myext.myExt;

                // コールバック
                if (onCompleted != null)
                {
                    // Runs only after both responses have been stored.
                    onCompleted();
                }
            });
        });
    }

    /// <summary>
    /// 全てのデータの読み込みが終わった時に呼ばれます.
    /// </summary>
    protected override void OnLoadedData()
    {
        OnOrientationChanged(Singleton<OrientationManager>.I.CurrentMode);

        // ステータスの更新
        this.ReflectUserStatus();

        // キャンペーン情報の受取
        CampaignInfoModel campaignInfo = Singleton<LocalCacheManager>.I.CampaignInfo;
        // Campaign info comes from the local cache and not from the API.
        m_CampainTimer.SetCampaignInfo(campaignInfo);
    }

    /// <summary>
    /// 縦横画面表示モードが切り替わった時用の処理を行います.
    /// </summary>
    /// <param name="orientation">現在の向いた方向.</param>
    public override void OnOrientationChanged(OrientationManager.Orientation orientation)
    {
    }

    private void initIconBadge(MyModel mm)
    {
        // ランキングパスが入っていなければ処理しない。
        if (string.IsNullOrEmpty(mm.ratingIconPath))
        {
            // An empty path means there is no badge, so nothing is loaded or applied.
            return;
        }

        // 読み込んでいるランキングバッジのパスが違うか、バージョン番号が違う場合。
        if (!mm.ratingIconPath.Equals(m_setRatingIconPath) || mm.ratingIconVersion != m_ratingIconVersion)
        {
            // 読み込む。
            this.m_setRatingIconPath = mm.ratingIconPath;
            this.m_ratingIconVersion = mm.ratingIconVersion;
            // Path and version are stored before the load, so later refreshes don't request the
            // same badge again. The failure callback resets them so the next call retries.
            LoadIcon(mm, () =>
            {
                // 読み込み失敗。次回再読み込みできるようにクリア。
                this.m_setRatingIconPath = string.Empty;
                this.m_ratingIconVersion = 0;
            });
        }

        // バッジアイコンが設定されていれば反映する。
        if (m_ratingIcon != null)
        {
            // 描画更新できる状態なら、バッジアイコンとパスを更新する。

            //Menu_Face毎のバッジアイコンを更新
            if (m_Status_Landscape.UPDATE_BADGEICON)
                m_Status_Landscape.initIconBadge(mm, m_ratingIcon);
            // Each view gets the badge only when its own UPDATE_BADGEICON flag allows it.
            if (m_Status_Portlait.UPDATE_BADGEICON)
                m_Status_Portlait.initIconBadge(mm, m_ratingIcon);
        }
    }

    private void LoadIcon(MyModel mm, System.Action onFail)
    {
        Singleton<HTTPRequest2>.I.LoadImage(
            mm.ratingIconPath,
            mm.ratingIconVersion,
            (texture, image_path) =>
            {
                // Stored asynchronously. A freshly loaded icon is applied on a later
                // ReflectUserStatus call, because the null check in initIconBadge may run before
                // the load completes.
                m_ratingIcon = texture;
            },
            (www) =>
            {
                // お知らせバッジ画像の読み込み失敗したので破棄。
                if (onFail != null)
                {
                    onFail();
                }
            },
            0.0f,
            false);
    }

    /// <summary>
    /// ユーザーステータスを表示に反映.外部から叩かれる関数.
    /// </summary>
    public void ReflectUserStatus()
    {
        // Nothing is shown until both models have been loaded at least once.
        if (m_MyModel != null && m_MyExtModel != null)
        {
            initIconBadge(m_MyModel);

            // ステータス反映.
            m_Status_Landscape.ReflectUserStatus(m_MyModel, m_MyExtModel);
            m_Status_Portlait.ReflectUserStatus(m_MyModel, m_MyExtModel);
        }
    }

    /// <summary>
    /// ユーザー情報を更新して、ステータスを反映する.
    /// </summary>
    private void Refresh()
    {
        // Skips this tick while a request pair from an earlier tick is still pending.
        if(this.isRequesting == true)
        {
            return;
        }
        this.isRequesting = true;

        // 更新をリクエストして成功したらユーザーステータス反映.
        this.RequestModels(() =>{
            // ステータスの更新
            this.ReflectUserStatus();
            // Cleared only in the completion callback, after the status has been reflected.
            this.isRequesting = false;
        });

    }
#endregion
}
