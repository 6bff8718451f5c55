/*
 * Drives the in-game quest result screen. Initialize copies the reward and level data, builds the
 * reward icon grid, prepares the rank-up UI and level-up logo, then starts StartResultAnimations.
 * That single coroutine chain counts up money and experience, plays level-ups, pops reward icons,
 * and opens the recipe, sub-quest, event-reward and rank-up windows in turn, waiting for each to
 * close. Most timed steps go through Wait, which shares the skip flag with SkipResultAnims, so a
 * touch during the sequence ends the current wait and shortens later ones. The OK and NO buttons
 * stay at zero scale until the chain ends, then call the actions passed to Initialize.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Menu_ResultInGame : EX2D_GUIController
{ 
	[SerializeField]UnityEngine.Transform offsetAnchor;
	[SerializeField] GameObject	levelUpAnim;
	[SerializeField] GameObject levelUpAnimLocator;
	[SerializeField] exSpriteBorder expBorder;

	[SerializeField] TextMesh  dungeonNameText;
	[SerializeField] TextMesh  questNameText;
	[SerializeField] TextMesh  moneyNumText;
	[SerializeField] TextMesh  expNumText;
	[SerializeField] TextMesh  requireExpNumText;

	[SerializeField] GameObject	button;
    [SerializeField]
    GameObject buttonNo;
    private System.Action onForward = null;
    private System.Action onNo = null;

    [SerializeField]
	GameObject	listItemRewardPrefab;
	[SerializeField]
	GameObject	listItemTreasureBoxPrefab;
    [SerializeField]
    GameObject listItemRewardRecipePrefab;

    [SerializeField][AutoSet]
    private Transform smallRankUpUIHolder;
    [SerializeField]
    ArenaRankUpUI rankUpUIPrefab;
    /// <summary>
    /// Created only when the result has a total rank and null otherwise, so each use sits behind
    /// the same totalRank check.
    /// </summary>
    ArenaRankUpUI rankupUI;

    [SerializeField, AutoSet]
    UIEventEffectHolder eventAreaPointUILocator;
    [SerializeField, AutoSet]
    Transform eventAreaPointZoomInPosition;

    [SerializeField] ToggleTransformTweener buttonOKTween;
    [SerializeField] ToggleTransformTweener buttonNOTween;

    /// <summary>
    /// Experience thresholds from the result. More than one entry means at least one level was
    /// gained, and LevelUpAnimation plays one level-up per gap between neighbouring entries.
    /// </summary>
    private List<int> requireExps = new List<int>();
	private List<ItemModel> rewardItems = new List<ItemModel>();
	private List<EquipmentModel> rewardEquips = new List<EquipmentModel>();
	/// <summary>
	/// Reward icons in display order (equipments, items, then the recipe piece), all created at
	/// zero scale and revealed one by one by ListItemAnimation.
	/// </summary>
	private List<GameObject> listItemRewards = new List<GameObject>();

	private Vector2 offsetMargin = new Vector2 (55, 55);  // オブジェクト配置の間隔
	private Vector3 offsetScale = Vector3.one;
	private bool isFinishResultAnim  	= false;	// リザルト演出再生完了判定
	private float interval      = 0.65f;  // 報酬のアイテムやお金が出現する間の時間（秒）
	/// <summary>
	/// This and the next three durations are lowered by SkipResultAnims, so later steps run faster
	/// once the player taps.
	/// </summary>
	private float listItemInterval = 0.35f;
	private float treasureBoxInterval = 1f;
	private float levelUpAnimTime = 1f;
	private float levelUpInterval = 1f;
	private MyModel prevMyModel;
	private BattleData battleData;
	private QuestResultModel resultData;
	private int  rewardMoney;	// 	クエスト報酬金額
	private int  rewardExp;		// 	クエスト報酬経験値
	private int  increasedMaxAction;		// レベルが上がってmaxActionが増えた場合はその値
	private int increasedMaxCost;			// レベルが上がってmaxCostが増えた場合はその値

	private bool      	needLevelUpDetail = false;
	/// <summary>
	/// Shared by Wait and SkipResultAnims. Setting it ends whichever Wait is running, and Wait
	/// clears it again on entry and on exit.
	/// </summary>
	private bool			skip       = false;
    /// <summary>
    /// True for tower quests. The rank-up UI then goes under the small holder and plays at the
    /// start of the sequence instead of at the end.
    /// </summary>
    private bool useSmallRankUpUI = false;

    /// <summary>
    /// Held true while the recipe piece window is open. The window's close callback clears it so
    /// the sequence can continue.
    /// </summary>
    private bool waitingCloseRecipeWindow;

	/// <summary>
	/// Waits until duration seconds of frame time pass or skip is set from outside, then runs
	/// onComplete, which callers use to stop tweens and snap values to their end state. Because
	/// skip is reset on entry, a tap that lands between two waits does not cut the next one short,
	/// though the shortened intervals still apply.
	/// </summary>
	IEnumerator Wait(float duration, System.Action onComplete = null)
	{
		float time = 0;
		skip = false;		
		while(!skip) 
		{
			time += Time.deltaTime;
			if(time > duration)
				skip = true;
			
			yield return null;
		}
		skip = false;

		if(onComplete != null)
			onComplete();
	}

    /// <summary>
    /// Debug override read by debugResultRecipe, in the form "recipeID,pieceNo".
    /// </summary>
    public static string debugResultGetPiece = string.Empty;

    /// <summary>
    /// Sets up everything the sequence needs and starts StartResultAnimations itself. The reward
    /// lists are appended to, not replaced.
    /// </summary>
    public void Initialize(BattleData battleData, QuestResultModel resultModel, QuestInfo questInfo, string forwardButtonString, System.Action onForward, string noButtonString, System.Action onNo) {
        this.isFinishResultAnim = false;
        this.onForward = onForward;
        this.onNo = onNo;
        this.questNameText.text = battleData.QuestName;
        this.dungeonNameText.text = battleData.DungeonName;
        this.expNumText.text = "0";
        this.moneyNumText.text = "0";
        this.prevMyModel = battleData.PrevMyModel.my;
        this.battleData = battleData;
        this.resultData = resultModel;
        this.button.GetComponentInChildren<TextMesh>().text = forwardButtonString;
        this.buttonNo.GetComponentInChildren<TextMesh>().text = noButtonString;
        // Tower quests use the small rank-up UI placement and timing.
        useSmallRankUpUI = questInfo.IsTower;

        requireExps = resultModel.exps;
        rewardExp = resultModel.reward.experience;   // 敵が与えた経験値を報酬とする         
        rewardMoney = resultModel.reward.money;    
        if (resultModel.reward.equipments != null && resultModel.reward.equipments.Count != 0)
        {
            rewardEquips.AddRange(resultModel.reward.equipments);       // 報酬装備リスト
        }
        if (resultModel.reward.items != null && resultModel.reward.items.Count != 0)
        {
            rewardItems.AddRange(resultModel.reward.items);     // 報酬アイテムリスト
        }

        requireExpNumText.text = prevMyModel.requiredExperience.ToString();
        // Gains in max action and max cost, later passed to the level-up detail dialog. Example: a
        // previous maxCost of 40 and a new one of 45 gives 5.
        increasedMaxAction = resultData.my.maxAction - prevMyModel.maxAction;
        increasedMaxCost = resultData.my.maxCost - prevMyModel.maxCost;
        // The negative-gain checks below run only when the level did not rise.
        if(prevMyModel.lv < resultModel.my.lv) {
            needLevelUpDetail = true;
        }
        else if (increasedMaxCost < 0) {
            Debug.LogError("maxCostの上昇値が負!!!!");
        }
        else if (increasedMaxAction < 0) {
            Debug.LogError("maxActionの上昇値が負!!!!");
        }

        // Starts the gauge at the old fill ratio, e.g. 30 of 120 experience gives 0.25.
        SetExpBorder(NormalizeExp(prevMyModel.experience, prevMyModel.requiredExperience));

        
		GenerateListItemRewards();
        // The sequence starts before PrepareRankUpUI and PrepareLevelUpLogo run. Its first steps
        // yield at least one frame before touching either object.
        StartCoroutine("StartResultAnimations");
        PrepareRankUpUI();
        PrepareLevelUpLogo();

        {
            // The NO button is shown only when its label is non-empty. The key picks the "Two" or
            // "One" layout for both tweeners.
            bool threeButton = !string.IsNullOrEmpty(buttonNo.GetComponentInChildren<TextMesh>().text);
            var key = threeButton ? "Two" : "One";
            buttonOKTween.Set(key);
            buttonNOTween.Set(key);
            buttonNo.gameObject.SetActive(threeButton);
        }
    }

    /// <summary>
    /// Instantiates the rank-up UI early and parks it far off-screen while its prefab loads.
    /// ShowAndWaitRankUpUIIfNeeded can then skip loading if it is already showable and just move it
    /// to (0, 0, -100).
    /// </summary>
    void PrepareRankUpUI()
    {
        if (resultData.totalRank != null)
        {
            this.rankupUI = (ArenaRankUpUI)GameObject.Instantiate(rankUpUIPrefab);
            this.rankupUI.transform.parent = useSmallRankUpUI ? this.smallRankUpUIHolder : this.transform;
            this.rankupUI.transform.ClearLocal();
            this.rankupUI.transform.localPosition = new Vector3(10000f, 10000f, -10000f);
            this.rankupUI.LoadPrefab();
        }
    }

    /// <summary>
    /// Waits one frame. If the result carries continuous area points, it plays the event area point
    /// effect, showing the connecting indicator while its asset downloads, and waits until
    /// OnCompleted clears playing.
    /// </summary>
    IEnumerator ShowAndWaitAreaPointUIIfNeeded()
    {
        yield return null;

        if (resultData.continuousPoint == null)
        {
            yield break;
        }

        CloseEmoteWindow();

        bool playing = true;
        var areaPointEffect = new EventAreaPointUIEffect(resultData.continuousPoint.previousTurn, resultData.continuousPoint.currentTurn, resultData.continuousPoint.maxTurn, battleData.DungeonName, eventAreaPointZoomInPosition, EventAreaPointUI.effectPath, EventAreaPointUI.effectVersion);
        eventAreaPointUILocator.OnCompleted = () => playing = false;
        eventAreaPointUILocator.OnDownloadStarting = () => Singleton<GUIManager>.I.DispConnecting(true, true, LayerMaskDef.GUI);
        eventAreaPointUILocator.OnDownloadFinished = () => Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);
        eventAreaPointUILocator.setParentLayer = true;
        eventAreaPointUILocator.ShowEffectWithDownload(areaPointEffect, false);

        while (playing)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Waits one frame, loads the rank-up prefab behind the connecting indicator if it is not yet
    /// showable, and pauses 0.3 seconds. It shows the rank change from prev to current only if it
    /// is showable by then. The last Initialize argument is false for the small tower placement.
    /// </summary>
    IEnumerator ShowAndWaitRankUpUIIfNeeded() {
        yield return null;
        if (resultData.totalRank != null) {
            if (!rankupUI.isShowable)
            {
                Singleton<GUIManager>.I.DispConnecting(true, false, LayerMaskDef.Default);
                yield return rankupUI.LoadPrefab();
                Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);
            }
            CloseEmoteWindow();
            yield return new WaitForSeconds(0.3f);
            if (rankupUI.isShowable) {
                rankupUI.transform.localPosition = new Vector3(0, 0, -100);
                rankupUI.Initialize(resultData.totalRank.prev, resultData.totalRank.current, !useSmallRankUpUI);
                yield return rankupUI.Show();
            }
        }
    }

    /// <summary>
    /// Called before each overlay window is shown. Closes the emote picker only when it is open.
    /// </summary>
    void CloseEmoteWindow()
    {
        if (GUIManager.GetMenu<Menu_EmoteSelect>().CurrentState == EX2D_GUIController.State.Opened)
        {
            GUIManager.GetMenu<Menu_EmoteSelect>().Close();
        }
    }

    /// <summary>
    /// Hides the OK button, plays the recipe piece flow, then polls until the recipe window's close
    /// callback clears waitingCloseRecipeWindow.
    /// </summary>
    IEnumerator ShowAndWaitRecipeUIIfNeeded()
    {
        if (this.resultData.reward.recipe != null)
        {
            CloseEmoteWindow();
            waitingCloseRecipeWindow = true;

            button.SetActive(false);

            yield return StartCoroutine(StartRecipeAnimations());

            while (waitingCloseRecipeWindow)
            {
                yield return null;
            }
        }
    }

    IEnumerator ShowAndWaitSubQuestUIIfNeeded()
    {
        if (this.resultData.sub != null)
        {
            // The dialog opens only if at least one sub-quest was achieved in this run, but it
            // receives the full list.
            List<SubQuestModel> succesList = resultData.sub.FindAll(sub => sub.NowAchieved);
            if (succesList != null && succesList.Count > 0)
            {
                Menu_ResultSubQuest subResult = GUIManager.GetMenu<Menu_ResultSubQuest>();
                subResult.Open(this.resultData.sub, this.resultData.compReward);
                while (subResult.GetState() == EX2D_GUIController.State.Opened)
                {
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// Fades out any playing BGM over 1 second, then waits 0.8 seconds (skippable) and opens the
    /// piece-get window. Its callback restarts the result BGM if nothing is playing and releases
    /// the wait in ShowAndWaitRecipeUIIfNeeded.
    /// </summary>
    IEnumerator StartRecipeAnimations()
    {
        if (this.resultData.reward.recipe != null) {
            if (Singleton<Sounds>.I.m_BGMPlayer.isPlaying)
            {
                Singleton<Sounds>.I.FadeOutBGM(1, null);
            }
            yield return StartCoroutine(Wait(0.8f));
            Menu_RecipeDetail recipeDetail = GUIManager.GetMenu<Menu_RecipeDetail>();          
            recipeDetail.initPieceGet(this.resultData.reward.recipe, this.resultData.reward.dropPieceNo, () =>
            {
                if (!Singleton<Sounds>.I.m_BGMPlayer.isPlaying)
                {
                    Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Result_DL);
                }
                waitingCloseRecipeWindow = false;
            });
        }
    }

    /// <summary>
    /// Runs the whole result sequence in order: rank-up (tower only, in parallel), area points,
    /// money and experience count-ups, level-ups and their detail dialog, reward icons, recipe,
    /// sub-quests, event rewards, rank-up (non-tower), then the buttons.
    /// </summary>
    IEnumerator StartResultAnimations()
	{
        if (useSmallRankUpUI)
        {
            StartCoroutine(ShowAndWaitRankUpUIIfNeeded());
        }

        yield return StartCoroutine(ShowAndWaitAreaPointUIIfNeeded());

		// Each count-up is a tween on this GameObject. The Wait callback stops it and writes the
		// exact total, so a skipped or floored tween still ends on the right number.
		TextAnimation(moneyNumText, 0, rewardMoney, interval); // アニメーション開始
		yield return StartCoroutine(Wait(interval, delegate { // intervalだけ最初に戻す
			iTween.Stop(this.gameObject);
			moneyNumText.text = rewardMoney.ToString();
		})); 
		
		TextAnimation(expNumText, 0, rewardExp, interval); // アニメーション開始
		yield return StartCoroutine(Wait(interval, delegate { // intervalだけ最初に戻す
			iTween.Stop(this.gameObject);
			expNumText.text = rewardExp.ToString();
		}));

		yield return StartCoroutine(LevelUpAnimation());
		// The detail dialog is shown once, after all level-ups, with the total gains in max action
		// and max cost.
		if(needLevelUpDetail) {
			Menu_LevelUpDetailDialog dialog = GUIManager.GetMenu<Menu_LevelUpDetailDialog>();
			dialog.Open(increasedMaxAction, increasedMaxCost);
			while(dialog.GetState() == EX2D_GUIController.State.Opened) {
				yield return null;
			}
			needLevelUpDetail = false;
		}

		yield return StartCoroutine(Wait(interval));

        yield return StartCoroutine("ListItemAnimation");
        yield return StartCoroutine(ShowAndWaitRecipeUIIfNeeded());
        yield return StartCoroutine(ShowAndWaitSubQuestUIIfNeeded());

		Menu_EventReward eventRewardDialog = GUIManager.GetMenu<Menu_EventReward>();
		// Each non-null event reward opens the same dialog in turn, waiting for it to close before
		// the next.
		if(resultData.eventRewards != null) {
			foreach(var eventReward in resultData.eventRewards) {
				if(eventReward != null) {
					eventRewardDialog.Open(eventReward);
					while(eventRewardDialog.GetState() == EX2D_GUIController.State.Opened) {
						yield return null;
					}
				}
			}
		}

        if (!useSmallRankUpUI)
        {
            yield return StartCoroutine(ShowAndWaitRankUpUIIfNeeded());
        }

        // Re-enabled here because the recipe step hides it.
        button.SetActive(true);

		iTween.ScaleTo(button, iTween.Hash("scale", offsetScale, "easetype", iTween.EaseType.easeOutBack, "time", 0.2f));
		if(buttonNo.activeSelf)
			iTween.ScaleTo(buttonNo, iTween.Hash("scale", offsetScale, "easetype", iTween.EaseType.easeOutBack, "time", 0.2f));
		// From here on, touches no longer call SkipResultAnims.
		isFinishResultAnim = true;
	}

	/// <summary>
	/// Animates the remaining-experience text and the gauge. With one threshold or none, it moves
	/// straight from the old values to the new ones. With several, each gap is one level: for
	/// requireExps [100, 250, 450], i = 0 counts down to 0, fills the bar, shows the logo, then
	/// resets to 150 and an empty bar. i = 1 does the same and resets to 200. i = 2 counts to the
	/// final requiredExperience minus experience and fills to the final ratio.
	/// </summary>
	IEnumerator LevelUpAnimation()
	{
		if(requireExps.Count > 1) 
		{
			for (int i = 0; i < requireExps.Count; i++) 
			{
				if(i == 0) 
				{				
					// The first level starts from the old required value and the bar's current
					// fill.
					TextAnimation(requireExpNumText, prevMyModel.requiredExperience, 0, levelUpInterval); // アニメーション開始
					SetExpBorder(expBorder.scale.x, 1f, levelUpInterval);
					yield return StartCoroutine(Wait(levelUpInterval, delegate { // intervalだけ最初に戻す
						iTween.Stop(this.gameObject);
                        requireExpNumText.text = "0";
                        SetExpBorder(1f);
                    }));
					
					ShowLevelUpLogo();

					yield return new WaitForSeconds(levelUpAnimTime);
					
					// Shows the size of the next level's gap. Index i + 1 always exists here
					// because Count is above 1.
					requireExpNumText.text = (requireExps[i + 1] - requireExps[i]).ToString();
					// Empties the bar for the next level. The following gauge tween starts from or
					// overrides this value and commits it.
					expBorder.scale = new Vector2(0, 1);
					if(levelUpAnim != null)
						levelUpAnim.SetActive(false);
	
				}
				else if(i < requireExps.Count - 1)
				{			
					TextAnimation(requireExpNumText, requireExps[i + 1] - requireExps[i],0,  levelUpInterval); // アニメーション開始
					SetExpBorder(0f, 1f, levelUpInterval);

					yield return StartCoroutine(Wait(levelUpInterval, delegate { // intervalだけ最初に戻す
						iTween.Stop(this.gameObject);
	                    requireExpNumText.text = "0";
						SetExpBorder(1f);
                    }));

					ShowLevelUpLogo();

					yield return new WaitForSeconds(levelUpAnimTime);
					
					requireExpNumText.text = (requireExps[i + 1] - requireExps[i]).ToString();
					expBorder.scale = new Vector2(0, 1);
					if(levelUpAnim != null)
						levelUpAnim.SetActive(false);
				}
				else if(i == requireExps.Count - 1)
				{
					// Final level: the text ends on the experience still needed and the bar on the
					// new fill ratio.
					var toRequiredExp = resultData.my.requiredExperience - resultData.my.experience;
					var toExpBorder = NormalizeExp(resultData.my.experience, resultData.my.requiredExperience);
					TextAnimation(requireExpNumText, resultData.my.requiredExperience, toRequiredExp, levelUpInterval);
					SetExpBorder(expBorder.scale.x, toExpBorder, levelUpInterval);
					yield return StartCoroutine(Wait(levelUpInterval, delegate { // intervalだけ最初に戻す
						iTween.Stop(this.gameObject);

						requireExpNumText.text = toRequiredExp.ToString();
						SetExpBorder(toExpBorder);
					}));
				}
			}
		}
		else 
		{
			var toRequiredExp = resultData.my.requiredExperience - resultData.my.experience;
			var toExpBorder = NormalizeExp(resultData.my.experience, resultData.my.requiredExperience);
			TextAnimation(requireExpNumText, resultData.my.requiredExperience, toRequiredExp, levelUpInterval);
			SetExpBorder(expBorder.scale.x, toExpBorder, levelUpInterval);
			yield return StartCoroutine(Wait(levelUpInterval, delegate { // intervalだけ最初に戻す
				iTween.Stop(this.gameObject);

				requireExpNumText.text = toRequiredExp.ToString();
				SetExpBorder(toExpBorder);
			}));
		}
	}
	
	/// <summary>
	/// Pops each reward icon in order with a sound, then waits according to its type. First-time
	/// treasure boxes and recipe pieces get a fixed 2 seconds that a tap cannot shorten. Other
	/// boxes and items use a skippable Wait whose callback stops the pop tween and snaps the icon
	/// to full scale.
	/// </summary>
	IEnumerator ListItemAnimation() 
	{
		foreach (GameObject o in listItemRewards)
		{
            iTween.ScaleTo(o, iTween.Hash("scale", offsetScale, "easetype", iTween.EaseType.easeOutBack, "time", 0.2f));
            Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Result_PopItemIcon);
            yield return new WaitForSeconds(listItemInterval);

			var equipment = o.GetComponent<ListItemTreasureBox>();
            var recipe = o.GetComponent<ListItemRewardRecipe>();

			if(equipment) {
				equipment.PlayBoxAnim();
				if (equipment.IsFirstGet) {
					yield return new WaitForSeconds(2);
				} else {
					yield return StartCoroutine(Wait(treasureBoxInterval, delegate { // intervalだけ最初に戻す
					                                 equipment.SkipBoxAnim();
						iTween.Stop(o);
						o.transform.localScale = offsetScale;
					                        }));
				}
			} else if(recipe) {
                recipe.PlayRecipeAnim();
                yield return new WaitForSeconds(2);
			} else {
				yield return StartCoroutine(Wait(listItemInterval, delegate { // intervalだけ最初に戻す
					iTween.Stop(o);
					o.transform.localScale = offsetScale;
			    }));
			}

		}
	}
	
	// ゴールドやEXP、ランキングポイントなどの演出。
	void TextAnimation(TextMesh text, int fromNumber, int toNumber, float time)
	{
        // Tweens linearly from fromNumber to toNumber on this GameObject and writes the floored
        // value on each update, so callers halt it with iTween.Stop(this.gameObject). Example: 0
        // to 150 over 0.65 seconds shows 75 at the halfway point.
        text.transform.gameObject.SetActive(true);
        text.text = "0";

        iTween.ValueTo(this.gameObject, iTween.Hash(
            "from", fromNumber, 
            "to", toNumber, 
            "time", time, 
			"name", "GetGoldAnimation",
            "onupdate", (System.Action<float>)((value) => {
				text.text = System.Math.Floor(value).ToString();
			}),
			"oncomplete", (System.Action)(()=>{}),
			"easetype"   , iTween.EaseType.linear
		));
	}
	
	/// <summary>
	/// Called on a touch while the sequence runs. It ends the current Wait and shortens every later
	/// interval, but literal durations such as the 2-second icon waits are not affected.
	/// </summary>
	void SkipResultAnims() 
	{
		skip = true;
		interval = 0.01f;

		listItemInterval = 0.01f;
		treasureBoxInterval = 0.01f;
		levelUpAnimTime = 0.25f;
		levelUpInterval = 0.05f;
	}
	
	/// <summary>
	/// Lays reward icons on a 7-column grid under offsetAnchor, left to right and then downward.
	/// Example: index 9 lands in row 1, column 2, at (110, -55) with the 55-unit margin.
	/// </summary>
	void GenerateListItemRewards()
	{
		int resultIndex = 0;
		
		foreach(var data in rewardEquips)
		{
			int row = resultIndex / 7;
			int cnt = resultIndex % 7;
			GameObject prefab = Instantiate(listItemTreasureBoxPrefab) as GameObject;
			prefab.name = "RewardEquipment";
			prefab.GetComponent<ListItemTreasureBox>().SetEquipmentData(data, null, 1);
			// Zero scale hides the icon until ListItemAnimation pops it.
			prefab.transform.localScale = Vector3.zero;
			prefab.transform.parent = offsetAnchor;
			prefab.transform.localPosition = new Vector3(cnt * offsetMargin.x, row * offsetMargin.y * -1, 0);
			
			listItemRewards.Add(prefab);
			resultIndex += 1;
		}	

		foreach(var data in rewardItems)
		{
			int row = resultIndex / 7;
			int cnt = resultIndex % 7;
			GameObject prefab = Instantiate(listItemRewardPrefab) as GameObject;
			prefab.name = "RewardItem";
			prefab.GetComponent<ListItemReward>().SetItemData(data, data.count);
			prefab.transform.localScale = Vector3.zero;
			prefab.transform.parent = offsetAnchor;
			prefab.transform.localPosition = new Vector3(cnt * offsetMargin.x, row * offsetMargin.y * -1, 0);
			
			listItemRewards.Add(prefab);
			resultIndex += 1;
		}

        if (resultData.reward.recipe != null)
        {
            int row = resultIndex / 7;
            int cnt = resultIndex % 7;
            GameObject prefab = Instantiate(listItemRewardRecipePrefab) as GameObject;
            prefab.name = "RewardRecipe";
            var no = resultData.reward.dropPieceNo;
            // The recipe prefab is set up through ListItemReward with the piece at dropPieceNo.
            prefab.GetComponent<ListItemReward>().SetPieceData(resultData.reward.recipe.pieces[no]);
            prefab.transform.localScale = Vector3.zero;
            prefab.transform.parent = offsetAnchor;
            prefab.transform.localPosition = new Vector3(cnt * offsetMargin.x, row * offsetMargin.y * -1, 0);

            listItemRewards.Add(prefab);
            resultIndex += 1;
        }

        button.SetActive(true);
    }

	/// <summary>
	/// Plays the level-up sound and restarts the logo animation by toggling it off and on. Without
	/// a logo, only the sound plays.
	/// </summary>
	void ShowLevelUpLogo()
	{
		Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Result_Levelup);
			
		if(levelUpAnim != null) {
			if(levelUpAnim.activeSelf)
				levelUpAnim.SetActive(false);
			
			levelUpAnim.SetActive(true);
		}
	}

	/// <summary>
	/// Instantiates the level-up logo from the battle animation asset map under its locator,
	/// hidden. It returns early, leaving levelUpAnim unchanged, if the map or the asset is missing.
	/// </summary>
	void PrepareLevelUpLogo() {
		if(Singleton<BattleManager>.I.AnimationAssetMap == null) {
			return;
		}

		var asset = Singleton<BattleManager>.I.AnimationAssetMap.GetAsset("LevelUp");
		if(asset == null) {
			return;
		}

		levelUpAnim = Instantiate(asset) as GameObject;
		if(levelUpAnim == null) {
			return;
		}

		levelUpAnim.transform.parent = levelUpAnimLocator.transform;
		levelUpAnim.transform.ClearLocal();
		levelUpAnim.SetActive(false);
	}

	/// <summary>
	/// Tweens the bar's horizontal scale from from to to, stopping any earlier gauge tween first.
	/// It plays the gauge sound whenever that sound is not already playing.
	/// </summary>
	void SetExpBorder(float from, float to, float duration){
		AudioClip se = Singleton<Sounds>.I.BattleSE.GetClip (Singleton<Sounds>.I.BattleSE.Result_GaugeIncreasing);
		iTween.Stop(expBorder.gameObject);
		iTween.ValueTo(expBorder.gameObject, iTween.Hash(
			"from", from, 
			"to", to, 
			"time", duration, 
			"onupdate", (System.Action<float>)((value) => {
				expBorder.scale = new Vector2(value, 1);
				expBorder.Commit();

				if(Singleton<Sounds>.I.isPlaying(se) == false){
					Singleton<Sounds>.I.PlaySE(se);
				}
				
			})
		));
	}

	/// <summary>
	/// Snaps the bar to value, cancelling any gauge tween.
	/// </summary>
	void SetExpBorder(float value) {
		iTween.Stop(expBorder.gameObject);
		expBorder.scale = new Vector2(value, 1);
		expBorder.Commit();
	}

	/// <summary>
	/// Fill ratio for the gauge. Zero experience returns 0 without dividing; 90 of 120 gives 0.75.
	/// </summary>
	float NormalizeExp(float currentExp, float requiredExp) {
		if(currentExp == 0) {
			return 0;
		}
		return currentExp / requiredExp;
	}

    /// <summary>
    /// Only touch input is checked. A touch that ends while the sequence runs triggers the skip.
    /// </summary>
    protected override void OnUpdateSub() {
        // マルチタッチのサポート
        bool isInput = Input.touches.Length > 0;

        if(isInput && this.InputPhase == TouchPhase.Ended) {
            if(!this.isFinishResultAnim) {
                this.SkipResultAnims();
            }
        }
    }
	
	public override void OnButtonPressed(EX2D_Button iButton) {
        Debug.Log("Button Pressed : " + iButton.name);

        // Buttons are told apart by their GameObject names.
        switch(iButton.name)
		{
        case "ButtonOK":
            if(this.onForward != null) {
                this.onForward();
            }
			break;
		case "ButtonNO":
            if (this.onNo != null)
            {
                this.onNo();
            }
            break;
		}
	}

    /// <summary>
    /// Parses debugResultGetPiece, e.g. "12,3" as recipe 12 and piece 3, into the result's recipe
    /// and drop piece. Only a two-field value is applied, and the string is cleared after any
    /// attempt.
    /// </summary>
    private void debugResultRecipe()
    {
        if (string.IsNullOrEmpty(debugResultGetPiece) == false)
        {
            var param = debugResultGetPiece.Split(new char[] { ',' });
            if (param.Length == 2)
            {
                int recipeID = int.Parse(param[0]);
                int pieceNo = int.Parse(param[1]);
                Menu_RecipeDetail.DebugSetRecipeModel(recipeID, pieceNo, ref resultData.reward.recipe, ref resultData.reward.dropPieceNo);
            }
            debugResultGetPiece = string.Empty;
        }
    }

    /// <summary>
    /// Sets both buttons to zero scale on open. StartResultAnimations scales them up at the end.
    /// </summary>
    public override void OnOpened()
    {
        button.transform.localScale = UnityEngine.Vector3.zero;
        buttonNo.transform.localScale = UnityEngine.Vector3.zero;

        buttonOKTween.Init();
        buttonNOTween.Init();

        base.OnOpened();
    }
}
