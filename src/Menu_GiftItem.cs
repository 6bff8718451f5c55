/*
 * Shows a modal notice for a first-clear or talk-event reward, with head and body text and a
 * reward icon, all built from the scene setting model. OpenPanel stores the type and the close
 * callback, fades the black mask in, plays a sound, clears the scene's setting model, increments a
 * cached user-home count and opens the panel through the base class. OnLoadedData reads the model
 * that OpenPanel captured, so OpenPanel must run first. OnOpened scales the target in with input
 * disabled. ButtonOK or escape fades the mask out, runs the callback once and closes; m_Closing
 * blocks a second close during that fade.
 */
using UnityEngine;
using System;
using System.Collections;
using Message;

public class Menu_GiftItem : EX2D_GUIController
{
  /// <summary>
  /// Chooses the wording in OnLoadedData: FIRST_CLEAR_GIFT uses the first-clear text with the
  /// previous quest, and every other value falls to the generic gift text.
  /// </summary>
  public enum TYPE {
    FIRST_CLEAR_GIFT = 0,
    TALK_EVENT_GIFT,

    MAX_NUM,
  }

  //▼フィールド－－－－－－－－－－－－－－－－－－－－－－－－－－
#region フィールド

  // 設定
  TYPE m_Type = TYPE.FIRST_CLEAR_GIFT;

  // シーンセッティングモデル
  SceneSettingModel m_SettingModel;

  // ヘッド部テキスト
  [SerializeField]
	TextMesh m_HeadyText;

  // ボディテキスト
  [SerializeField]
	TextMesh m_BodyText;

  // 報酬アイテムアイコン
  [SerializeField]
  exSprite m_RewardIconItem;
  /// <summary>
  /// Sprite-atlas icon for gem, coin and mate rewards; m_RewardIconItem above shows downloaded
  /// textures for the other reward types.
  /// </summary>
  [SerializeField]
  exSprite m_RewardIconOther;

	// ブラックマスク
	[SerializeField]
	exSpriteBorder m_BlackMask;

  // スケーリングターゲット
  [SerializeField]
  GameObject m_ScalingTarget;

  // 開封パーティクル
  [SerializeField]
  GameObject m_OpenParticle;


  // 完了時コールバック
  private Action m_Complete;

  // 終了中フラグ
  private bool m_Closing = false;

#endregion	// ■end フィールド

  //▼開閉関連関数－－－－－－－－－－－－－－－－－－－－－－－－－－
#region 開閉関連関数

  // 表示します.
  // type: 表示するアイテムのタイプ
  // onClose: 閉じる時に実行するコールバック
  public void OpenPanel(TYPE type, Action onclose = null)
  {
    // Cleared on each open so that OnEscape is not ignored on this showing.
    m_Closing = false;
    m_Type = type;

    //シーンセッティングモデル
    m_SettingModel = SceneManager.I.SceneSettingModel;

    // マスク
		iTween.ValueTo(m_BlackMask.gameObject, iTween.Hash(
			"from", new Color(0f, 0f, 0f, 0f),
			"to", new Color(0f, 0f, 0f, 0.6f),
			"time", 0.1f,
			"onupdate", (Action<Color>)((c) => {
			  // Called on each tween step with an alpha between 0 and 0.6, over 0.1 seconds;
			  // Commit applies the new color to the mask.
			  m_BlackMask.color = c;
			  m_BlackMask.Commit();
			}),
      "oncomplete", (Action)(() => {})
		));

    // 完了時のコールバックを設定
    m_Complete = onclose;

    // 効果音
    Sounds.I.PlayUISE(Sounds.I.UISE.RewardNotice);
    SceneManager.I.ClearSceneSettingModel();
    // Reads the cached user home asynchronously, increments its count by one and writes it back.
    LocalCacheManager.I.UserHome.get(delegate(UserHomeModel userHome) {
      userHome.count++;
      LocalCacheManager.I.UserHome.Update(userHome);
    });
    
    // Calls the base-class string overload, not this method's TYPE overload.
    OpenPanel("None", true);
  }


  // 画面が開いたら呼ばれます.
  public override void OnOpened()
  {
    // スケーリング後にもう一度有効にする
    if(m_ScalingTarget != null)
    {
      // Input stays off while the panel scales in, so the OK button cannot start a close
      // mid-animation; oncomplete turns it back on.
      ControllerEnabled = false;

      // Starts from zero width and height, keeping z at 1, and grows to full scale with an
      // overshooting ease.
      m_ScalingTarget.transform.localScale = new Vector3(0f, 0f, 1f);
      
      Hashtable ht = iTween.Hash(
        "scale", Vector3.one,
        "time", 0.5f,
        "easetype", iTween.EaseType.easeOutBack,
        "oncomplete", (Action)(() => { 
          ControllerEnabled = true;

          if (m_OpenParticle != null)
          {
            // The particle becomes a child of this panel, is reset locally, rotated, and put on
            // the GUIOverClip layer so it draws over the GUI.
            var go = Instantiate(m_OpenParticle) as GameObject;
            go.transform.parent = transform;
            go.transform.ClearLocal();
            go.transform.localRotation = Quaternion.Euler(-65f, 180f, 180f);
            go.SetLayer(LayerMaskDef.GUIOverClip);
          }
        })
      );
      iTween.ScaleTo(m_ScalingTarget, ht);
    }

    // Runs whether or not there is a scaling target; with no target, ControllerEnabled is left as
    // it was.
    base.OnOpened();
  }

#endregion	// ■end 開閉関連関数

  //▼フレームワーク関数－－－－－－－－－－－－－－－－－－－－－－－－－－
#region フレームワーク関数


  protected override void OnLoadedData()
  {
    // ヘッド部テキスト生成
    if( m_Type == TYPE.FIRST_CLEAR_GIFT )
    {
      m_HeadyText.text = GameString.GetString(Message.Common_msg.FIRST_CLEAR_GET_HEAD);

      string textBody = GameString.GetString(Message.Common_msg.FIRST_CLEAR_GET_BODY);
      // The present notice is appended on its own line. The format then gets the previous quest as
      // argument 0 and the colored reward string as argument 1.
      textBody += "\n" + GameString.GetString(Message.Common_msg.NOTICE_PRESENT);
      m_BodyText.text = string.Format(textBody, m_SettingModel.PreviousQuest, GetRewardString());
    }
    else
    {
      m_HeadyText.text = GameString.GetString(Message.Common_msg.ITEM_GIFT_HEAD);
      string textBody = GameString.GetString(Message.Common_msg.GIFT_ITEM_MESSAGE);
      m_BodyText.text = string.Format(textBody, GetRewardString());
    }
    // Both icons start hidden, so at most the one matching the reward type is shown; if there is
    // no image name, neither appears.
    m_RewardIconItem.gameObject.SetActive(false);
    m_RewardIconOther.gameObject.SetActive(false);
    GetRewardImagePath((string model) => {
      // These four types use the name as a path for a downloaded texture; gem, coin and mate use
      // it as a sprite name in the atlas.
      if (m_SettingModel.Reward.Type == RewardModel.TYPE.EQUIP ||
          m_SettingModel.Reward.Type == RewardModel.TYPE.ITEM ||
          m_SettingModel.Reward.Type == RewardModel.TYPE.ELEMENT ||  // 属性エレメントアイコンも対応
          m_SettingModel.Reward.Type == RewardModel.TYPE.CONSUMABLE) // 消費アイテム追加
      {
        // DL画像
        HTTPRequest2.I.LoadImage(model, (UnityEngine.Texture2D image, string image_path) => {
          // A failed load leaves the item icon hidden.
          if (image != null)
          {
            m_RewardIconItem.renderer.material.mainTexture = image;
            m_RewardIconItem.color = UnityEngine.Color.white;
            m_RewardIconItem.Commit();

            m_RewardIconItem.renderer.enabled = true;
            m_RewardIconItem.gameObject.SetActive(true);
          }
        });
      }
      else
      {
        // 定義のスプライト画像
        string spriteModel = model;
        if(!string.IsNullOrEmpty(spriteModel))
        {
          m_RewardIconOther.SetSprite(m_RewardIconOther.atlas, m_RewardIconOther.atlas.GetIndexByName(spriteModel), false);
          m_RewardIconOther.Commit();

          m_RewardIconOther.gameObject.SetActive(true);
        }
      }
    });

    base.OnLoadedData();
  }



#endregion

  //▼関数－－－－－－－－－－－－－－－－－－－－－－－－－－－－－－－－－
#region 内部関数

  /// <summary>
  /// 報酬の文字列の取得
  /// </summary>
  /// <returns>アイテム名の文字列</returns>
  private string GetRewardString()
  {
    // Wraps the reward text in yellow rich-text tags. For example, Gem 100 gives "100" plus the
    // localized crystal unit inside the tags.
    const string itemColorBegin = "<color=#ffff00ff>";
    const string itemColorEnd = "</color>";

    string result = string.Empty;

    // 報酬の種類分け
    switch(m_SettingModel.Reward.Type)
    {
    // Currency-style rewards put the amount first and the localized unit text after it.
    case RewardModel.TYPE.GEM: // クリスタル
      int gem = m_SettingModel.Reward.Gem;
      result = gem.ToString() + GameString.GetString(Common_msg.SYS_CRYSTAL);
      break;
    case RewardModel.TYPE.COIN: // ゴールド
      int price = m_SettingModel.Reward.Coin;
      result = price.ToString() + GameString.GetString(Common_msg.SYS_MONEY);
      break;
    case RewardModel.TYPE.MATE: // ポイント
      int point = m_SettingModel.Reward.Mate;
      result = point.ToString() + GameString.GetString(Common_msg.SYS_MATE);
      break;
    case RewardModel.TYPE.EQUIP: // 装備
      result = m_SettingModel.Reward.Equip.Name;
      break;
    case RewardModel.TYPE.ITEM: // アイテム
      // MATERIAL_GET gets the name as argument 0 and the count as argument 1.
      string textItem = GameString.GetString(Common_msg.MATERIAL_GET);
      result = string.Format(textItem, m_SettingModel.Reward.Item.Name, m_SettingModel.Reward.Item.Num.ToString());
      break;
    case RewardModel.TYPE.ELEMENT: // 属性エレメント
      string textElement = GameString.GetString(Common_msg.MATERIAL_GET);
      result = string.Format(textElement, m_SettingModel.Reward.Element.Name, m_SettingModel.Reward.Element.Num.ToString());
      break;
    case RewardModel.TYPE.CONSUMABLE: // 消費アイテム
      string textItem_c = GameString.GetString(Common_msg.MATERIAL_GET);
      result = string.Format(textItem_c, m_SettingModel.Reward.Consumable.Name, m_SettingModel.Reward.Consumable.Num.ToString());
      break;
  }
    // Unlisted reward types leave the result empty and unwrapped, so the body shows no reward
    // text.
    if(!string.IsNullOrEmpty(result))
      result = itemColorBegin + result + itemColorEnd;
    
    return result;
  }

  /// <summary>
  /// 画像のパスの取得
  /// </summary>
  /// <param name="callback">画像のパスを受け取るコールバック</param>
  private void GetRewardImagePath(Action<string> callback)
  {
    // Gem, coin and mate map to fixed atlas sprite names; the other types take their model or
    // image name from the reward.
    string result = string.Empty;

    // 報酬の種類分け
    switch(m_SettingModel.Reward.Type)
    {
      case RewardModel.TYPE.GEM: // クリスタル
        result = "icon_home_022";
        break;
      case RewardModel.TYPE.COIN: // ゴールド
        result = "icon_present_030";
        break;
      case RewardModel.TYPE.MATE: // ポイント
        result = "icon_mail_050";
        break;
      case RewardModel.TYPE.EQUIP: // 装備
        result = m_SettingModel.Reward.Equip.Model;
        break;
      case RewardModel.TYPE.ITEM: // アイテム
        result = m_SettingModel.Reward.Item.Model;
        break;
      case RewardModel.TYPE.ELEMENT: // 属性エレメント
        result = m_SettingModel.Reward.Element.Image;
        break;
      case RewardModel.TYPE.CONSUMABLE: // 消費アイテム
        result = m_SettingModel.Reward.Consumable.Model;
        break;
      default:
        result = string.Empty;
        break;
    }
    // The callback runs right away, and only for a non-empty name; otherwise it is never called
    // and both icons stay hidden.
    if(!string.IsNullOrEmpty(result))
    {
      if(callback != null)
      {
        callback(result);
      }
    }
  }
#endregion

  //▼GUI関連－－－－－－－－－－－－－－－－－－－－－－－－－－－－　－

  /// <summary>
  /// ボタンが押された時の挙動.
  /// </summary>
  /// <param name="iButton">押されたボタン.</param>
  public override void OnButtonPressed( EX2D_Button iButton )
  {
    // Buttons are told apart by GameObject name; only ButtonOK closes the panel.
    switch( iButton.name )
    {
      case "ButtonOK":
        OnEscape();
        break;
      default:
        break;
    }
  }

  public override void OnEscape()
  {
    // Repeated presses during the 0.1-second fade-out are ignored.
    if(m_Closing)
      return;

    m_Closing = true;

    // マスク
    iTween.ValueTo(m_BlackMask.gameObject, iTween.Hash(
      "from", new Color(0f, 0f, 0f, 0.6f),
      "to", new Color(0f, 0f, 0f, 0f),
      "time", 0.1f,
      "onupdate", (Action<Color>)((c) => {
        m_BlackMask.color = c;
        m_BlackMask.Commit();
      }),
      "oncomplete", (Action)(() => {
        // The callback is cleared after it runs, so it fires at most once per OpenPanel;
        // ClosePanel follows it.
        m_Closing = false;
        // 完了時のコールバックを実行
        if (m_Complete != null)
        {
          m_Complete();
          m_Complete = null;
        }
        ClosePanel("None");
      })
    ));
    // The base escape runs at once, before the fade-out has finished.
    base.OnEscape();
  }
}
