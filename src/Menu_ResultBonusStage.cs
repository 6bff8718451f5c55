/// <summary>
/// Menu_ResultBonusStage
/// クリアしたボーナスステージのリザルト画面演出
/// </summary>
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Menu_ResultBonusStage
/// クリアしたボーナスステージのリザルト画面で
/// 報酬を表示するため
/// 畫像、アイコンを表示するクラス
/// </summary>
public class Menu_ResultBonusStage : EX2D_DetectTouch
{
    /// <summary>
    /// 報酬データ
    /// 設備、指輪、アイテム
    /// </summary>
    class RewardData
    {
        /// <summary>
        /// Initialize sets exactly one of item or equip on each entry.
        /// </summary>
        public ItemModel item;
        public EquipmentModel equip;
    }

    /// <summary>
    /// 報酬オブジェクト
    /// </summary>
    class IconData
    {
        /// <summary>
        /// A spawned reward icon; it starts at scale zero and is popped in during the reveal.
        /// </summary>
        public GameObject obj;
    }

    [SerializeField]
    GameObject  m_ScaleTarget;
    [SerializeField]
    Transform   m_finishTrans;              // ステージクリア表示オブジェクト
    [SerializeField]
    EX2D_Button m_ButtonOk;

    [SerializeField]
    Transform   m_itemListAnchor;           // ItemList表示位置
    [SerializeField]
    GameObject  m_stamp;
    [SerializeField]
    GameObject  m_rewardPrefab;             // データの数表示変更用PrefabItemList
    [SerializeField]
    GameObject  m_treasureBoxPrefab;        // 設備データ演出用Prefab
    [SerializeField]
    GameObject  m_rewardRecipePrefab;       // データの数表示変更用Prefab
    [SerializeField]
    TextMesh    m_us_Text;
    /// <summary>
    /// Spacing between icons in the grid: x across, y down.
    /// </summary>
    readonly Vector2 ITEM_LIST_OFFSET = new Vector2(55f, 55f);

	FinishAnimationCtrl m_finishAnimation = null;

    /// <summary>
    /// The flat reward order built by Initialize; GenerateListItemRewards spawns icons in this same
    /// order.
    /// </summary>
    List<RewardData> m_rewardList = new List<RewardData>();
    /// <summary>
    /// The spawned icons, in reward order; the reveal coroutine walks this list.
    /// </summary>
    List<IconData> m_rewardItemList = new List<IconData>();
    Texture2D m_stampTex;
    string m_stampName = string.Empty;
    int m_stampVersion = 0;

    /// <summary>
    /// Set by the LoadRankTexture callback whether or not the image loaded; ShowRewards polls it.
    /// </summary>
    bool m_isStampLoaded = false;

    System.Action m_onComplete;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_bonusData">
    /// ボーナスステージの報酬データ
    /// </param>
    /// <param name="clearRate">
    /// 取得したランク
    /// </param>
    /// <param name="breakParts">
    /// 壊した数
    /// </param>
    /// <param name="_onCompelte">
    /// 演出終了後の呼び出しDelegate
    /// </param>
    public void Initialize(BonusDataModel _bonusData, int clearRate, int breakParts, Action _onCompelte)
    {
        // Initialize must run before Open. It builds the reward list and icons and starts the
        // stamp load that ShowRewards waits for.
        m_onComplete = _onCompelte;
        // 報酬が無い場合は何もしない
        if (_bonusData.bonusReward != null
            && _bonusData.bonusReward.turnItems != null)
        {
            // Lazy query over tiers whose fromTurn..toTurn range contains clearRate, inclusive at
            // both ends. For example, clearRate 3 matches both a 1..3 tier and a 3..5 tier, and
            // both add rewards.
            System.Collections.Generic.IEnumerable<TurnRewardItemModel> items = from t in _bonusData.bonusReward.turnItems
                                                                                where clearRate >= t.fromTurn && clearRate <= t.toTurn
                                                                                select t;

            // The rank text shows BattleManager's turn number, not the clearRate argument.
            m_us_Text.text = string.Format(GameString.GetString(Message.Common_msg.BONUS_RESULT_RANK_US), Singleton<BattleManager>.I.achievementParams.TurnNumber);

            // Logs every tier as a warning, whether it matched or not.
            foreach(var item in _bonusData.bonusReward.turnItems)
            {
                Debug.LogWarning("----------------------------");
                Debug.LogWarning("toTurn : " + item.toTurn);
                Debug.LogWarning("fromTurn : " + item.fromTurn);

                if(item.items != null)
                {
                    foreach(var reward in item.items)
                    {
                        Debug.LogWarning(reward.desc);
                    }
                }

                if(item.equipments != null)
                {
                    foreach(var reward in item.equipments)
                    {
                        Debug.LogWarning(reward.model);
                    }
                }
            }

            // The query is evaluated here, and tiers are visited in the order they appear in
            // turnItems.
            foreach (TurnRewardItemModel t in items)
            {
                // アイテム情報をListに追加
                if(t.items != null)
                {
                    foreach (var i in t.items)
                    {
                        RewardData rdata = new RewardData();
                        rdata.item = i;
                        m_rewardList.Add(rdata);
                    }
                }

                // 設備は軽量情報から取得
                if(t.isEquipment && t.equipments != null)
                { 
                    // Equipment is added only when the tier sets isEquipment. Each lightweight
                    // entry is copied into a new EquipmentModel carrying just id, rarity, gender,
                    // model and first.
                    foreach(var e in t.equipments)
                    {
                        RewardData rdata = new RewardData();
                        EquipmentModel equip = new EquipmentModel()
                        {
                            id = e.id,
                            rarity = e.rarity,
                            gender = e.gender,
                            model = e.model,
                            first = e.first,
                        };
                        rdata.equip = equip;
                        m_rewardList.Add(rdata);
                    }
                }

                // Rank画像情報を保持
                m_stampName = t.model;
                m_stampVersion = t.modelVersion;
            }
        }

        // Runs even with no rewards, in which case no icons are produced.
        GenerateListItemRewards();

        // ランク画像(必須)を表示
        LoadRankTexture(
            () => {
                m_isStampLoaded = true;
            }
        );
    }

    public void Open()
    {
        m_ButtonOk.gameObject.SetActive(false);
        // Starts hidden at scale zero; OnOpened scales it back up, with or without the transition.
        // Set before base.Open, which calls OnOpened at once.
        m_ScaleTarget.transform.localScale = Vector3.zero;
        m_stamp.transform.localScale = Vector3.zero;
        base.Open();
    }

    public override void OnOpened()
    {
        // With no animation asset map, the panel snaps to full scale and the reveal starts at
        // once. Otherwise the scale tween runs first and the reveal starts when it completes. Only
        // the first branch clears m_finishAnimation.
        if(Singleton<BattleManager>.I.AnimationAssetMap == null)
        {
            m_ScaleTarget.transform.localScale = Vector3.one;
            base.OnOpened();

            StartCoroutine("ShowRewards");

            m_finishAnimation = null;
        }
        else
        {
            ScaleTransition(new Vector3(0f, 0f, 1f), Vector3.one, 
                () => {
                    base.OnOpened();

                    StartCoroutine("ShowRewards");
                } 
            );
        }
    }
    /// <summary>
    /// Close
    /// </summary>
    /// <param name="animationName">
    /// アニメ未実装
    /// </param>
    public override void Close( string animationName = "None" )
    {
        // The finish animation is closed only if one is held. The panel then shrinks, and OnClosed
        // and the completion callback run after the tween ends.
        if(m_finishAnimation != null)
        {
            m_finishAnimation.Close();
        }

        ScaleTransition(Vector3.one, new Vector3(0f, 0f, 1f), 
            () => { 
                base.OnClosed();
                if(m_onComplete != null)
                {
                    m_onComplete();
                }
            }
        );
    }

    public override void OnButtonPressed( EX2D_Button iButton )
    {
        // Only the OK button reacts; it stays hidden from Open until DispButtonOK runs at the end
        // of the reveal.
        if(iButton.Equals(m_ButtonOk))
        {
            // 閉じる
            Close();
        }
    }

    /// <summary>
    /// OKボタンを表示
    /// </summary>
    void DispButtonOK()
    {
        m_ButtonOk.gameObject.SetActive(true);
        // Starts at zero width and height with z kept at 1, then pops to full size over 0.2 s.
        m_ButtonOk.transform.localScale = new Vector3(0f, 0f, 1f);
        iTween.ScaleTo(
            m_ButtonOk.gameObject,
            iTween.Hash(
                "scale", Vector3.one,
                "easetype", iTween.EaseType.easeOutBack,
                "time", 0.2f
            )
        );
    }

    ///     <summary>
    ///     ObjectのScaleを変更する。
    ///     </summary>
    ///     <param name="beforeScale">
    ///     スケール変更前
    ///     </param>
    ///     <param name="targetScale">
    ///     スケール変更後
    ///     </param>
    ///     <param name="onComplete">
    ///     最終に実行するAction
    ///     </param>
    public void ScaleTransition(Vector3 beforeScale, Vector3 targetScale, System.Action onComplete)
    {
        // Snaps to beforeScale first so the tween always starts from there. The 0.1 s easeOutBack
        // tween then calls onComplete, which may be null.
        m_ScaleTarget.transform.localScale = beforeScale;
        iTween.ScaleTo(
            m_ScaleTarget,
            iTween.Hash(
                "scale", targetScale,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutBack,
                "time", 0.1f,
                "oncomplete", (Action) ( () => 
                            {
                                if(onComplete != null)
                                {
                                    onComplete();
                                }
                            } )
            )
        );
    }

    /// <summary>
    /// RankStampTextureを読み込み
    /// </summary>
    void LoadRankTexture(Action _onComplete)
    {
        // No matching tier means no stamp, so the callback runs at once and ShowRewards does not
        // wait.
        if(string.IsNullOrEmpty(m_stampName))
        {
            if(_onComplete != null)
            {
                _onComplete();
            }
            return;
        }

       // A failed load leaves m_stampTex null but still reports completion, so the reveal goes on
       // without the image.
       Singleton<HTTPRequest2>.I.LoadImage(m_stampName, m_stampVersion, (Texture2D _tex, string _path) => {
            // テクスチャの読み込みに失敗した場合
            if (_tex != null)
            {
                m_stampTex = _tex;
            }
            else
            {
                m_stampTex = null;
            }

            if(_onComplete != null)
            {
                _onComplete();
            }
        });
    }

    /// <summary>
    /// ランクアイコン→アイテム表示
    /// </summary>
    IEnumerator ShowRewards()
    {
        // RankTextureロード待ち
        for(float time = 0f; (m_isStampLoaded == false) && (time <= 5f); time = time + Time.deltaTime)
        {
            // time adds up Time.deltaTime, so the wait ends as soon as the stamp is loaded or
            // after about 5 seconds of scaled game time, whichever comes first.
            yield return null;
        }

        yield return StartCoroutine(ShowItemIcons());

        DispButtonOK();
    }

    /// <summary>
    /// 報酬を表示する。
    /// </summary>
    IEnumerator ShowItemIcons()
    {
        float stampTime = 0.2f;
        // The texture is applied even when it is null, before either branch below.
        SetSpriteTexture(m_stamp, m_stampTex);

        // A touch before this point skips the stamp drop: the stamp shows at once with a single
        // sound. With no stamp name and no touch, the stamp stays at scale zero.
        if (IsTouched == true)
        {
            Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Skill_Gauge_Max);
            m_stamp.transform.localScale = Vector3.one;
        }
        else if (string.IsNullOrEmpty(m_stampName) == false)
        {
            yield return new WaitForSeconds(0.25f);
            // 音を入れ替え
            if(m_stampName == "q_rank_SS")
            {
                Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.StampSS);
            }
            else
            {
                Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.StampS);
            }

            // Starts at three times its size and shrinks linearly to normal over stampTime.
            m_stamp.transform.localScale = Vector3.one * 3f;
            iTween.ScaleTo(
                m_stamp,    
                iTween.Hash(
                    "scale", Vector3.one,
                    "easetype", iTween.EaseType.linear,
                    "time", stampTime
                )
            );

            // The second sound plays 0.2 - 0.0625 = 0.1375 s after the drop starts, slightly
            // before the tween ends.
            yield return new WaitForSeconds(stampTime - 0.0625f);
            // 音を入れ替え
            Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Skill_Gauge_Max);
            yield return new WaitForSeconds(0.5f);
        }
        

        // タッチされていなければ順に表示
        foreach (IconData item in m_rewardItemList)
        {
            // A touch at any point stops the one-by-one reveal; ShowAllRewards then finishes every
            // icon.
            if (IsTouched == true)
            {
                break;
            }
            Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Result_PopItemIcon);
            iTween.ScaleTo(
                item.obj,    
                iTween.Hash(
                    "scale", Vector3.one,
                    "easetype", iTween.EaseType.easeOutBack,
                    "time", 0.2f
                )
            );

            // Waits 0.2 s between icons, checking for a touch each frame. The break only leaves
            // this wait; the check above then leaves the foreach.
            float timer = 0.2f;
            while (timer > 0f)
            {
                if (IsTouched == true)
                {
                    break;
                }

                yield return null;
                timer = timer - Time.deltaTime;
            }
        }

        // タップしていたら全ての報酬を表示
        ShowAllRewards();
    }

    /// <summary>
    /// 報酬を全て表示する
    /// </summary>
    void ShowAllRewards()
    {
        m_rewardItemList.ForEach(
            o => {
				// Each icon's running tween is stopped first so it cannot override the forced full
				// scale. Icons already revealed go through this too, so every treasure box and
				// recipe animation is played and then skipped to its end.
				iTween.Stop(o.obj);
				o.obj.transform.localScale = Vector3.one;

                var itemComp = o.obj.GetComponent<ListItemTreasureBox>();
                var recipeComp = o.obj.GetComponent<ListItemRewardRecipe>();
                if(itemComp)
                {
                    itemComp.PlayBoxAnim();
                    itemComp.SkipBoxAnim();
                }
                else if(recipeComp)
                {
                    recipeComp.PlayRecipeAnim();
                    recipeComp.SkipRecipeAnim();
                }
            }
        );
    }

    /// <summary>
    /// Item表示用のPrefabを生成する。
    /// </summary>
    void GenerateListItemRewards()
    {
        // i counts spawned icons of both kinds and places each in a five-wide grid: column i % 5,
        // row i / 5. Each entry holds one kind, so at most one branch runs per entry.
        int i = 0;
        int rewardCount = m_rewardList.Count;

        foreach(var data in m_rewardList)
        {
            if(data.equip != null)
            {
                int vertical = i / 5;
                int horizon = i % 5;
                EquipmentModel e = data.equip;

                GameObject rewardObjcet = Instantiate(m_treasureBoxPrefab) as GameObject;;
                rewardObjcet.name = "RewardEquipment";
                rewardObjcet.GetComponent<ListItemTreasureBox>().SetEquipmentData(e);
                rewardObjcet.transform.localScale = Vector3.zero;
                rewardObjcet.transform.parent = m_itemListAnchor;

                // 報酬の数が5以上の場合と以下の場合で処理を変える。
                // 5以上の場合は最大5つの横列に並べていき
                // 5以下の場合は中心線から等間に並べる
                if(rewardCount > 5)
                {
                    // With more than five rewards, columns sit at offsets -2..2 around the anchor
                    // and rows go downward. For example, i = 7 lands at x = (2 - 2) * 55 = 0 and y
                    // = -55.
                    rewardObjcet.transform.localPosition = new Vector3((horizon - 2) * ITEM_LIST_OFFSET.x, vertical * ITEM_LIST_OFFSET.y * -1, 0f);
                }
                else
                {
                    // With five or fewer, the icons form one row centred on the anchor. For
                    // example, 3 rewards give x = h * 55 - 27.5 * 2, which is -55, 0 and 55.
                    rewardObjcet.transform.localPosition = new Vector3(horizon * ITEM_LIST_OFFSET.x - ((ITEM_LIST_OFFSET.x * 0.5f) * (rewardCount - 1)), vertical * ITEM_LIST_OFFSET.y * -1, 0f);
                }

                m_rewardItemList.Add(new IconData(){ obj = rewardObjcet });
                i++;
            }
            if(data.item != null)
            {
                int vertical = i / 5;
                int horizon = i % 5;
                ItemModel item = data.item;
                GameObject rewardObjcet = Instantiate(m_rewardPrefab) as GameObject;

                rewardObjcet.name = "RewardItem";
                rewardObjcet.GetComponent<ListItemReward>().SetItemData(item, item.count); // 暫定でタイトルボーナスのみ使用
                rewardObjcet.transform.localScale = Vector3.zero;
                rewardObjcet.transform.parent = m_itemListAnchor;

                // 報酬の数が5以上の場合と以下の場合で処理を変える。
                // 5以上の場合は最大5つの横列に並べていき
                // 5以下の場合は中心線から等間に並べる
                if(rewardCount > 5)
                {
                    rewardObjcet.transform.localPosition = new Vector3((horizon - 2) * ITEM_LIST_OFFSET.x, vertical * ITEM_LIST_OFFSET.y * -1, 0f);
                }
                else
                {
                    rewardObjcet.transform.localPosition = new Vector3(horizon * ITEM_LIST_OFFSET.x - ((ITEM_LIST_OFFSET.x * 0.5f) * (rewardCount - 1)), vertical * ITEM_LIST_OFFSET.y * -1, 0f);
                }

                m_rewardItemList.Add(new IconData(){ obj = rewardObjcet });
                i++;
            }
        }
    }

    /// <summary>
    /// SpriteにTextureを適用
    ///</summary>
    ///<param name="o">
    ///適用するSprite
    ///</param>
    ///<param name="_tex">
    ///適用するTexture
    ///</param>
    void SetSpriteTexture(GameObject o, Texture2D _tex)
    {
        // Replaces the material's shader, sets its colour to white and assigns the texture, then
        // updates the exSprite colour as well. Shader.Find returns null when that shader is not in
        // the build.
        o.renderer.material.shader = Shader.Find("ex2D/Alpha Blended Custom");
        o.renderer.material.color = Color.white;
        o.renderer.material.mainTexture = _tex;

        exSprite sprite = o.GetComponent<exSprite>();
        if(sprite != null)
        {
            sprite.color = Color.white;
            sprite.Commit();
        }
    }
}
