/*
 * Shows a countdown to the end of a campaign in a slide-out panel, with a banner and a link to its
 * tips page. SetCampaignInfo supplies the model and loads the banner. A coroutine started on the
 * GUIManager singleton refreshes the timer text every 0.1 seconds, shakes it harder in the last
 * ten minutes, and closes and hides the panel once the campaign has expired by server time. Open
 * and Close tween the panel and toggle the arrow.
 */
using UnityEngine;
using System.Collections;

public class CampaignTimer : MonoBehaviour {

	private const int HURRY_UP_TIME = 600;
	private const string HURRY_UP_COLOR = "yellow";

	private int prevLeft;

	[SerializeField] private TextMesh m_TextTimer;
	[SerializeField] private ToggleTransformTweener tweener;
	[SerializeField] private EX2D_Button m_ButtonOpen;
	[SerializeField] private EX2D_Button m_ButtonClose;
	[SerializeField] private EX2D_Button m_ButtonCampaign;
	[SerializeField] private GameObject m_Arrow;
	[SerializeField] private PrefabLocator _bannerImageSpriteLocator;
	
	private CampaignInfoModel m_CampaignInfoModel;

	void Awake() {
		m_ButtonOpen.SetOnPressedDelegate(OnButtonOpenPressed);
		m_ButtonClose.SetOnPressedDelegate(OnButtonClosePressed);
		m_ButtonCampaign.SetOnPressedDelegate(OnButtonCampaignPressed);
	}

	// Use this for initialization
	void Start ()
	{
		tweener.Init();
		// Runs on GUIManager rather than on this object, so the timer keeps updating while this
		// object is inactive.
		Singleton<GUIManager>.I.StartCoroutine(UpdateTimeCoroutine());
	}
	
	/// <summary>
	/// キャンペーン情報を設定
	/// </summary>
	/// <param name="campaignInfoModel">キャンペーン情報</param>
	public void SetCampaignInfo(CampaignInfoModel campaignInfoModel)
	{
		m_CampaignInfoModel = campaignInfoModel;
		// バナー画像読み込み
		LoadBanner();
		UpdateTextTimer();
	}

	/// <summary>
	/// 表示切り替え
	/// </summary>
	/// <param name="enable">表示のオン・オフ</param>
	public void Enable(bool enable)
	{
		// キャンペーン情報がない場合は常に非表示にする
		if (!IsCampaignAvailable()) {
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive(enable);
	}
	/// <summary>
	/// 開く
	/// </summary>
	public void Open()
	{
		// The arrow disappears at once on open but returns only after the close tween ends.
		m_Arrow.renderer.enabled = false;
		tweener.PlayTween("Open");
	}
	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{
		tweener.PlayTween("Close", obj => {
			m_Arrow.renderer.enabled = true;
		});
	}

	/// <summary>
	/// 閉じて非表示にする
	/// </summary>
	public void CloseToHide()
	{
		tweener.PlayTween("Close", obj => {
			Enable(false);
		});
	}

	/// <summary>
	/// 開くボタン押下
	/// </summary>
	/// <param name="btn">ボタン</param>
	private void OnButtonOpenPressed(EX2D_Button btn)
	{
		Open();
	}
	/// <summary>
	/// 閉じるボタン押下
	/// </summary>
	/// <param name="btn">ボタン</param>
	private void OnButtonClosePressed(EX2D_Button btn)
	{
		Close();
	}
	/// <summary>
	/// キャンペーンボタン押下
	/// </summary>
	/// <param name="btn">ボタン</param>
	private void OnButtonCampaignPressed(EX2D_Button btn)
	{
		// Without a model or a tips URL, the press does nothing.
		if (m_CampaignInfoModel == null || string.IsNullOrEmpty(m_CampaignInfoModel.tipsURL)) {
			return;
		}
		Menu_WebView menuWebView = GUIManager.GetMenu<Menu_WebView>();
		menuWebView.OpenURL(m_CampaignInfoModel.tipsURL, m_CampaignInfoModel.tipsTitle);
	}

	/// <summary>
	/// バナーを読み込む
	/// </summary>
	private void LoadBanner()
	{
		if (m_CampaignInfoModel == null || m_CampaignInfoModel.bannerImageInfo == null) {
			return;
		}
		m_BannerImageSprite.StartLoadImage(m_CampaignInfoModel.bannerImageInfo, true, null);
	}

	/// <summary>
	/// タイマー文字列を更新
	/// </summary>
	private void UpdateTextTimer()
	{
		if (m_CampaignInfoModel == null) {
			return;
		}
		int left = CalcLeftTime(m_CampaignInfoModel.campaignEndAt);

		// prevLeft starts at 0, and the text, expiry check and shake are redone only when the
		// whole-second remainder changes, not on every 0.1-second tick.
		if (prevLeft != left) {
			m_TextTimer.text = UnixTimeToText(left);
			prevLeft = left;
			// 期限切れの場合はタイマー閉じて非表示にする
			if (!IsCampaignAvailable()) {
				CloseToHide();
			}
		
			// タイマーに振動を加える
			iTweenEvent itween = m_TextTimer.GetComponent<iTweenEvent>();
			// At 600 seconds or less the shake is stronger (0.5 instead of 0.15) and faster (0.5 s
			// instead of 1 s).
			itween.Values["amount"] = Vector3.one * (left <= HURRY_UP_TIME ? 0.5f : 0.15f);
			itween.Values["time"] = left <= HURRY_UP_TIME ? 0.5f : 1f;
			// Replaying needs the text to be active in the hierarchy; otherwise the new values are
			// only stored.
			if (m_TextTimer.gameObject.activeInHierarchy) {
				itween.Stop();
				itween.Play();	
			}
		}
	}
	
	/// <summary>
	/// キャンペーン期間内かどうか
	/// </summary>
	/// <returns><c>true</c>, キャンペーン期間内, <c>false</c> otherwise.</returns>
	private bool IsCampaignAvailable()
	{
		// A missing cache or server date counts as not available, which Enable turns into hiding.
		if (Singleton<LocalCacheManager>.I == null || Singleton<LocalCacheManager>.I.ServerDate == null) {
			return false;
		}
		int currentTime = Singleton<LocalCacheManager>.I.ServerDate.CurrentUnixTime();
		return m_CampaignInfoModel != null && !m_CampaignInfoModel.HasExpired(currentTime);
	}

	/// <summary>
	/// キャンペーン終了までの計算
	/// </summary>
	/// <returns>秒数</returns>
	/// <param name="endAt">キャンペーン終了時間</param>
	private int CalcLeftTime(int endAt)
	{
		int currentTime = Singleton<LocalCacheManager>.I.ServerDate.CurrentUnixTime();
		int left = endAt - currentTime;
		return left;
	}
	/// <summary>
	/// 残り秒数を時間テキストに変換
	/// </summary>
	/// <param name="left">残り秒数</param>
	private string UnixTimeToText(int left)
	{
		// For left 3725: h is 1, secondsPastHour is 125, m is 2 and s is 5, giving "01:02:05";
		// hours are not wrapped at 24.
		int h = left / (60 * 60);
		int secondsPastHour =(left - h * 60 * 60);
		int m = secondsPastHour / 60;
		int s = left % 60;
		string format = "{0:00}:{1:00}:{2:00}";
		// In the last ten minutes each field is wrapped in yellow rich-text color tags.
		if (left <= HURRY_UP_TIME) {
			format = "<color="+HURRY_UP_COLOR+">{0:00}</color>:<color="+HURRY_UP_COLOR+">{1:00}</color>:<color="+HURRY_UP_COLOR+">{2:00}</color>";
		}
		return string.Format(format, h, m, s);
	}

	/// <summary>
	/// 時間を更新し続ける
	/// </summary>
	private IEnumerator UpdateTimeCoroutine()
	{
		while (true) {
			yield return new WaitForSeconds(0.1f);
			UpdateTextTimer();
		}
	}

	private DynamicLoadableImageSprite m_BannerImageSprite {
		get {
			// Resolved through the locator on every access.
			return _bannerImageSpriteLocator.GetInstance<DynamicLoadableImageSprite>();
		}
	}
}
