/*
 * Renders one floor of the event tower list from an EventTowerStageModel and sends its two button
 * presses back through callbacks stored on that same model. Initialize must run first: it stores
 * the model, wires both buttons and calls Draw once. Nothing redraws later, so a changed model
 * needs another Initialize call. Draw derives every frame, image and label from the model's
 * IsLocked, IsCurrent and IsCleared flags.
 */
using UnityEngine;

/// <summary>
/// イベントタワー のリスト表示時の段表示
/// プレハブにアタッチされている
/// </summary>
public class ListItemEventTowerStage : MonoBehaviour
{
	/// <summary>
	/// Set only by Initialize. Draw, SwitchBg and both button handlers read it without a null
	/// check, so none of them may run before Initialize.
	/// </summary>
	private EventTowerStageModel model;
	
	[SerializeField]
	[AutoSet]
	private TextMeshHelper textStageName;		// 段数のテキスト
	
	[SerializeField]
	[AutoSet]
	private GameObject bgLocked;			// 枠 : 未解放ステージ
	
	[AutoSet]
	[SerializeField]
	private GameObject bgCurrent;			// 枠 : 現在のステージ
	
	[SerializeField]
	[AutoSet]
	private GameObject bgCleared;			// 枠 : クリア済のステージ
	
	[AutoSet]
	[SerializeField]
	private EX2D_Button buttonQuest;			// 「攻める」ボタン
	
	[AutoSet]
	[SerializeField]
	private TextMeshHelper textButtonQuest;		// 「攻める」ボタンのテキスト
	
	[SerializeField]
	[AutoSet]
	private TextMeshHelper textStamina;		// ステージに必要なスタミナ
	
	[AutoSet]
	[SerializeField]
	private EX2D_Button buttonReward;			// 「報酬」ボタン
	
	[AutoSet]
	[SerializeField]
	private DynamicLoadableImageSprite imageBoss;		// ボス画像
	
	[SerializeField]
	[AutoSet]
	private GameObject imageBossCleared;		// ボス討伐済
	
	[SerializeField]
	[AutoSet]
	private GameObject imageBossClosed;		// 封印中のイメージ
	
	[SerializeField]
	[AutoSet]
	private GameObject imageLocked;		// 未解放のステージのイメージ
	
    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="eventTowerStageModel">Event tower stage model.</param>
	public void Initialize(EventTowerStageModel eventTowerStageModel)
	{
		model = eventTowerStageModel;
		buttonQuest.SetOnPressedDelegate(OnButtonQuestPressed);
		buttonReward.SetOnPressedDelegate(OnButtonRewardPressed);
		
		Draw();
	}
	
    /// <summary>
    /// 現在の状態から描画更新を行う
    /// </summary>
	private void Draw()
	{
		SwitchBg();
		imageLocked.SetActive(model.IsLocked);
		// The sealed-boss image covers both current and locked floors. The boss picture itself is
		// loaded only once the floor is cleared.
		imageBossClosed.SetActive(model.IsCurrent || model.IsLocked);
		imageBossCleared.SetActive(model.IsCleared);
		if(model.IsCleared)
		{
			ImageInfoModel imageInfo = new ImageInfoModel();
			imageInfo.imagePath = model.Boss;
			imageInfo.imageVersion = model.BossVersion;
			imageBoss.gameObject.SetActive(true);
			// The completion callback is empty, so nothing waits for the image to finish loading.
			imageBoss.StartLoadImage(imageInfo, true, delegate(){}); 
		}
		else
		{
			imageBoss.gameObject.SetActive(false);
		}
		
		textStageName.text = model.StageName;
		textButtonQuest.text = model.Name;
		textStamina.text = model.RequiredAction.ToString();
		buttonQuest.ButtonEnable = !model.IsLocked;
	}
	
	private void SwitchBg()
	{
		// All three frames are hidden first so that at most one stays visible. The checks below
		// give locked priority over current, and current over cleared, when several flags are set.
		// If no flag is set, no frame shows.
		bgLocked.SetActive(false);
		bgCleared.SetActive(false);
		bgCurrent.SetActive(false);
		
		if(model.IsLocked)
		{
			bgLocked.SetActive(true);
		}
		else if(model.IsCurrent)
		{
			bgCurrent.SetActive(true);
		}
		else if(model.IsCleared)
		{
			bgCleared.SetActive(true);
		}
	}
	
	private void OnButtonQuestPressed(EX2D_Button btn)
	{
		// Repeats the locked check, so a press that still reaches this handler on a locked floor
		// does nothing.
		if(model.IsLocked)
		{
			return;
		}
		if(null != model.ButtonQuestPressed)
		{
			model.ButtonQuestPressed(model);
		}
	}
	
	private void OnButtonRewardPressed(EX2D_Button btn)
	{
		// Unlike the quest button, the reward button works in every state, locked floors included.
		if(null != model.ButtonRewardPressed)
		{
			model.ButtonRewardPressed(model);
		}
	}
}
