/*
 * Shows the result of an equipment synthesis or evolution on the gacha controller's character
 * display and animates the gains. DispGouseiResult or DispEvolveResult clears the input handlers,
 * builds a character to wear the item with CreateResultModel, loads its assets and hands them to
 * the gacha controller. The controller's callback then starts GouseiEvent or EvolveEvent.
 * GouseiEvent counts experience up one level at a time, then starts SkillLevelUpAnimation, which
 * ends in OnGouseiAnimationFinished; a tap during the run jumps straight there. BaseEquipment must
 * hold the pre-synthesis state and CompoModel the result before display, and BaseEquipment is
 * cleared once the final values are shown.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Menu_GouseiMain : EX2D_GUIController
{
	/// <summary>
	/// Layout values that ChangeCommonWindow chooses between. With skill rows shown it uses a
	/// window 320 high and backgrounds scaled to 280 in Y at Y -160; otherwise it uses 210, 180 and
	/// -100.
	/// </summary>
	private const float WINDOWORIGSIZE = 210f;
	private const float WINDOWEXPANDSIZE = 320f;
	//orig付きはスキルレベルが無い時の奴.
	private const float OFFSETBGPOSITION = -160f;
	private const float OFFSETBGORIGPOSITION = -100f;
	private const float OFFSETBGSCALEY = 280f;
	private const float OFFSETBGORIGSCALEY = 180f;

    private const float ANIMATION_TIME = 3.0f;
    private const int BASE_MODEL_INDEX = 0;
	private const int EVOLVE_MODEL_INDEX = 1;
    private const int MODEL_MAX_NUM = 2;

	[SerializeField]
	private RuntimeAnimatorController evolve_motioncontroller;

	public GameObject GoseiResult;
	public GameObject GoseiResult_Exp;
	public GameObject GoseiResult_Level;
	public GameObject GoseiResult_SkillExp;
	public GameObject GoseiResult_SkillLevel;
	public GameObject GoseiResult_Menu;
    public exSpriteBorder CommonWindow;
    public List<Transform> Bgs;
    public GameObject SkillLevelUI;
	public GouseiResultSuccessfulMessage GoseiResult_Successfull;
	[SerializeField] private RotateAnimationPlayer m_LevelUpAnimation;
	[SerializeField] private GaugeController m_CompoResultGauge;
	[SerializeField] private GaugeController m_CompoResultSkillGauge;
	[SerializeField] private TextMesh m_EquipName;

	/// <summary>
	/// Synthesis result: compo is the equipment after synthesis, leveling holds the per-level steps
	/// the animation walks through, and bonusFlag marks a great success.
	/// </summary>
	CompoModel m_CompoModel;
	public CompoModel CompoModel {
		get { return m_CompoModel; }
		set { m_CompoModel = value; }
	}

	/// <summary>
	/// Equipment as it was before synthesis. Every gain shown is measured against it, and
	/// OnGouseiAnimationFinished sets it to null.
	/// </summary>
	EquipmentModel m_BaseEquipment;
	public EquipmentModel BaseEquipment {
		get { return m_BaseEquipment; }
		set { m_BaseEquipment = value; }
	}

    public EvolveModel m_EvolveModel;

	CharaModels m_CharaModels;
	public CharaModels CharaModels {
		get { return m_CharaModels; }
		set { m_CharaModels = value; }
	}

	/// <summary>
	/// Difference between the equipment's experience after and before synthesis, e.g. 250 after and
	/// 120 before gives 130. Both CompoModel and BaseEquipment must be set, so this cannot be read
	/// after OnGouseiAnimationFinished has cleared BaseEquipment.
	/// </summary>
	public int GainedExp {
		get {
			return m_CompoModel.compo.currentExperience - BaseEquipment.currentExperience;
		}
	}

	public int GainedSkillExp {
		get {
			return m_CompoModel.compo.currentSkillExperience - BaseEquipment.currentSkillExperience;
		}
	}

	public TextMesh _nowValueText;
	public TextMesh _endValueText;

	public CountUpTextMesh _nextLevelText;

    public TextMesh _nowSkillText;

    public CountUpTextMesh _nextSkillLevelText;

	bool m_EvolveBaseHasElement = false;
    public TextMesh EvolvedSrcName;
    public TextMesh EvolvedDestName;

    public bool EvolveBaseHasElement
    {
        set {
            m_EvolveBaseHasElement = value;
        }
        get {
            return m_EvolveBaseHasElement;
        }
    }

    /// <summary>
    /// True while GouseiEvent or SkillLevelUpAnimation is counting up; a tap then finishes the
    /// animation instead of leaving the menu.
    /// </summary>
    private bool isPlayingGouseiAnimation = false;

    /// <summary>
    /// Set when the synthesis result starts and cleared by the gacha controller's second DispResult
    /// callback; while set, taps outside the count-up do nothing.
    /// </summary>
    private bool isPlayingCameraAnimation = false;

    /// <summary>
    /// Target of OnEscape; set only once a result is on screen, and nulled whenever a result
    /// display starts or an escape has run.
    /// </summary>
    private System.Action onEscape;

    /// <summary>
    /// Run by a tap while the count-up plays; GouseiEvent points it at OnGouseiAnimationFinished.
    /// </summary>
    private System.Action onScreenTapped;

    private CountUpExSpriteFont _gotExpLavel;
	/// <summary>
	/// Looks up the child "ExpNum" on first use. The Unity bool test also repeats the lookup if the
	/// cached component has been destroyed.
	/// </summary>
	private CountUpExSpriteFont GotExpLavel {
		get {
			if (!_gotExpLavel) {
				_gotExpLavel = GoseiResult_Exp.transform.FindChild("ExpNum").GetComponent<CountUpExSpriteFont>();
			}
			return _gotExpLavel;
		}
	}

    private CountUpExSpriteFont _gotSkillExpLavel;
	private CountUpExSpriteFont GotSkillExpLavel {
		get {
			if (!_gotSkillExpLavel) {
				_gotSkillExpLavel = GoseiResult_SkillExp.transform.FindChild("ExpNum").GetComponent<CountUpExSpriteFont>();
			}
			return _gotSkillExpLavel;
		}
	}

    /// <summary>
    /// Result panels start hidden. base.LoadAPIData runs only inside the callback, so the base load
    /// happens after the animation resource has arrived.
    /// </summary>
    protected override void LoadAPIData()
    {
        GoseiResult.SetActive(false);
		GoseiResult_Successfull.gameObject.SetActive(false);

        Singleton<GUIManager>.I.LoadAnimationResource((ResourceHolder holder) => {
			base.LoadAPIData ();
			// A null holder skips the prefab, and the level-up player is left without one.
			if(holder != null) {
				var asset_map = holder.Resource as AssetMap;
				var anim_go = asset_map.GetAsset("LevelUp") as GameObject;
				if(anim_go != null) {
					m_LevelUpAnimation.SetAnimationPrefab (anim_go.animation);
				}
			}
		});
    }

    protected override void OnPreClose()
    {
		GUIManager.CloseFooter();
	}

    /// <summary>
    /// Touch position at press, used to tell a tap from a drag.
    /// </summary>
    Vector3 touchStartPosition = Vector3.zero;
    bool isDragging = false;

    protected override bool OnTouchBegan(Vector3 inputPosition)
    {
        touchStartPosition = inputPosition;

        return base.OnTouchBegan(inputPosition);
    }

    protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
    {
        // Once a touch counts as a drag, further moves are swallowed and not passed to the base
        // class until the touch ends.
        if (isDragging)
            return false;

        // Threshold scales with screen width from 5 px at 480 wide, e.g. 10 px on a 960 px wide
        // screen.
        var threshold = 5f * Screen.width / 480f;

        if (Mathf.Abs(inputPosition.x - touchStartPosition.x) > threshold ||
            Mathf.Abs(inputPosition.y - touchStartPosition.y) > threshold)
            isDragging = true;

        return base.OnTouchMoved(inputPosition, deltaPosition);
    }

    protected override bool OnTouchEnded(Vector3 inputPosition)
    {
        // Only a touch that never moved past the threshold counts as a tap; the flag is reset for
        // the next touch either way.
        if (!isDragging)
            OnScreenTapped();

        isDragging = false;

        return base.OnTouchEnded(inputPosition);
    }

	public void HideUI() {
		GoseiResult.SetActive(false);
	}

	public void ShowUI() {
	}

    protected override void OnUpdateSub()
    {
        base.OnUpdateSub();
    }

    /// <summary>
    /// Picks the stat icon from the atlas by the result's equipment type. Types other than weapon,
    /// body and head keep the current sprite, which is still committed.
    /// </summary>
    public void SetupResultSymbol()
    {
        GameObject result = this.GoseiResult_Menu;
        exSprite r_symbol = result.transform.FindChild("Symbol").GetComponent<exSprite>();

        switch (this.CompoModel.GetEquipmentType ()) {
        case EQUIPMENT_TYPE.WEAPON:
            r_symbol.SetSprite(r_symbol.atlas, r_symbol.atlas.GetIndexByName("gousei_icon_ATK"), false);
            break;
        case EQUIPMENT_TYPE.BODY:
            r_symbol.SetSprite(r_symbol.atlas, r_symbol.atlas.GetIndexByName("gousei_icon_DEF"), false);
            break;
        case EQUIPMENT_TYPE.HEAD:
            r_symbol.SetSprite(r_symbol.atlas, r_symbol.atlas.GetIndexByName("gousei_icon_HP"), false);
            break;
        default:
            break;
        }
        r_symbol.Commit();
    }

    void StartLevelUpTextAnimation() {
		m_LevelUpAnimation.Play ();
    }

	Transform m_ResultLevelRoot;
	Transform m_ResultLevelMax;
	exSpriteFont m_ResultLevelValue;
	Transform m_ResultSkillLevelRoot;
	Transform m_ResultSkillLevelMax;
	exSpriteFont m_ResultSkillLevelValue;
    /// <summary>
    /// Looks up the label nodes lazily on first call. A level at or above max shows the LevelMax
    /// node and hides the number; each call also plays the matching sound, including the first call
    /// made when the panel opens.
    /// </summary>
    void SetResultLevel(int now_lvl, int max_lvl)
    {
        if(m_ResultLevelRoot == null) {
            m_ResultLevelRoot = GoseiResult_Level.transform;
        }
		if(m_ResultLevelMax == null) {
			m_ResultLevelMax = m_ResultLevelRoot.FindChild ("LevelMax");
		}
		if(m_ResultLevelValue == null) {
			m_ResultLevelValue = m_ResultLevelRoot.FindChild ("LevelNum").GetComponent<exSpriteFont> ();
		}
        if (now_lvl >= max_lvl) {
			m_ResultLevelMax.gameObject.SetActive (true);
			m_ResultLevelValue.renderer.enabled = false;
            Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.GouseiLevelMax, 1.0f, 1.0f);
        }
        else {
            m_ResultLevelMax.gameObject.SetActive(false);
            m_ResultLevelValue.renderer.enabled = true;
            m_ResultLevelValue.text = now_lvl.ToString();
            m_ResultLevelValue.Commit();
            Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.GouseiLevelUp, 1.0f, 1.0f);
        }
    }

	/// <summary>
	/// Same scheme as SetResultLevel, applied to the skill-level nodes.
	/// </summary>
	private void SetResultSkillLevel(int now_lvl, int max_lvl)
	{
		if(m_ResultSkillLevelRoot == null) {
			m_ResultSkillLevelRoot = GoseiResult_SkillLevel.transform;
		}

        if (m_ResultSkillLevelMax == null) {
            m_ResultSkillLevelMax = m_ResultSkillLevelRoot.FindChild("LevelMax");
        }

        if (m_ResultSkillLevelValue == null) {
			m_ResultSkillLevelValue = m_ResultSkillLevelRoot.FindChild("LevelNum").GetComponent<exSpriteFont>();
        }

        if (now_lvl >= max_lvl) {
			m_ResultSkillLevelMax.gameObject.SetActive(true);
			m_ResultSkillLevelValue.renderer.enabled = false;
            Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.GouseiLevelMax, 1.0f, 1.0f);
		} else {
			m_ResultSkillLevelMax.gameObject.SetActive (false);
			m_ResultSkillLevelValue.renderer.enabled = true;
			m_ResultSkillLevelValue.text = now_lvl.ToString();
			m_ResultSkillLevelValue.Commit ();
            Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.GouseiLevelUp, 1.0f, 1.0f);
        }
	}

    /// <summary>
    /// Shortens the base duration geometrically with index, then scales it by the share of the
    /// gauge to fill. MIN_DURATION is 0.3, so index 0 gives 0.75 and index 1 gives 0.45*0.7+0.3 =
    /// 0.615. With start 0, end 50 and max 100, index 0 returns 0.375.
    /// </summary>
    float CalculateResultExpGaugeAnimationDuration(int index, int start, int end, int max) {
		const float BASE_DURATION = 0.75f;
		const float DURATION_DUMPING_RATIO = 0.7f;
		const float MIN_DURATION = BASE_DURATION - 0.45f;

		var reduced_duration = (BASE_DURATION - MIN_DURATION) * Mathf.Pow(DURATION_DUMPING_RATIO, index) + MIN_DURATION;
		return reduced_duration * ((float)(end - start) / max);
    }

    /// <summary>
    /// While the count-up runs, a tap skips to its end. Afterwards a tap acts as escape, but only
    /// once the camera animation has finished.
    /// </summary>
    private void OnScreenTapped()
    {
        if (isPlayingGouseiAnimation)
        {
            if (onScreenTapped != null)
                onScreenTapped();
        }
        else if (!isPlayingCameraAnimation)
        {
            Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Click, 1.0f, 1.0f);
            OnEscape();
        }
    }

    private void OnEscapeGousei()
    {
        // During a tutorial step for this menu, escape is ignored unless that step allows both
        // control and escape.
        if (Singleton<UITutorialManager>.I != null
            && Singleton<UITutorialManager>.I.Current != null
            && Singleton<UITutorialManager>.I.IsMatchMenu(GetType(), ""))
        {
            if (!Singleton<UITutorialManager>.I.Current.isEnableControll)
                return;
            if (!Singleton<UITutorialManager>.I.Current.isEnableEscape)
                return;
        }
        GUIManager.GetMenu<Menu_GouseiPowderSpawn>().Close();
        var kyoka_menu = GUIManager.GetMenu<Menu_Kyoka>();
        // An equipment still below max level is handed to the Kyoka menu as its initial equipment;
        // at max level the Kyoka menu keeps whatever it had.
        if (CompoModel.compo.level < CompoModel.compo.maxLevel) {
            kyoka_menu.InitialEquipmentModel = CompoModel.compo;
        }
        GUIManager.GetMenu<Menu_GouseiPowderSpawn>().Close();
        // The first callback closes the detail panel and face menu during the background
        // transition to "bg_party".
        Singleton<GUIBgManager>.I.Transition(this, kyoka_menu,
            () =>
            {
                GUIManager.GetMenu<Menu_GachaEquipmentDetail>().ClosePanel();
                GUIManager.GetMenu<Menu_Face>().Close();
            },
            () =>
            {
            },"bg_party");
        // Cleared so a second tap or escape does not start another transition.
        onEscape = null;
    }

    /// <summary>
    /// Escape for the evolution result: returns to the Shinka menu with the same transition and
    /// cleanup as synthesis, but without tutorial gating.
    /// </summary>
    private void OnEscapeEvolve()
    {
        Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Shinka>(),
            () =>
            {
                GUIManager.GetMenu<Menu_GachaEquipmentDetail>().ClosePanel();
                GUIManager.GetMenu<Menu_Face>().Close();
            },
            () =>
            {
            },"bg_party");
        onEscape = null;
    }

    public override void OnEscape()
    {
        if (onEscape != null)
            onEscape();
    }

	private void OnReturnHome()
    {
        GUIManager.GetMenu<Menu_GouseiPowderSpawn>().Close();
    }

    /// <summary>
    /// Chooses who wears the item: the character with the item's equipCharaId, else the leader,
    /// worked on as a Clone.
    /// </summary>
    private CharaModel CreateResultModel(EquipmentModel target_Equipment, List<EquipmentModel> mannequinModels)
    {
        GENDER target_gender = (GENDER)target_Equipment.gender;
        CharaModel chara_model = m_CharaModels.charas.Find(c => c.charaId == target_Equipment.equipCharaId);

        if (chara_model == null) {
            chara_model = m_CharaModels.GetLeader();
        }
        chara_model = chara_model.Clone();

        // On a gender mismatch (ignored for ETC), the first roster character of the target gender
        // is used. If there is none, a bare model is built with face "m1" for MALE and "f1"
        // otherwise, plus mannequin gear.
        if (chara_model.TestGender(target_gender) == false && target_gender != GENDER.ETC) {
            int female_index = m_CharaModels.charas.FindIndex(c => c.TestGender(target_gender));
            if (female_index >= 0) {
                chara_model = m_CharaModels.charas[female_index].Clone();
            }
            else {
                chara_model = new CharaModel();
                chara_model.avatar = new AvatarModel();
                chara_model.avatar.face = target_gender == GENDER.MALE ? "m1" : "f1";
                // First() throws unless mannequinModels has a weapon entry, and a head and body of
                // the target gender.
                chara_model.weapon = mannequinModels.Where(c => c.position == (int)EQUIPMENT_TYPE.WEAPON).First().ToWeaponModel();
                chara_model.head = mannequinModels.Where(c => c.gender == (int)target_gender && c.position == (int)EQUIPMENT_TYPE.HEAD).First().ToHeadModel();
                chara_model.body = mannequinModels.Where(c => c.gender == (int)target_gender && c.position == (int)EQUIPMENT_TYPE.BODY).First().ToBodyModel();
            }
        }

        return chara_model;
    }

    /// <summary>
    /// Evolution counterpart of DispGouseiResult: loads the character, the evolved model and the
    /// base model, then runs EvolveEvent once they are loaded.
    /// </summary>
    public void DispEvolveResult()
    {
        onEscape = null;
        onScreenTapped = null;
        GUIManager.CloseFooter();

        var chara_model = CreateResultModel(m_EvolveModel.evolve, m_EvolveModel.mannequinModels);
        List<LoadCommand> add_load_list = new List<LoadCommand>();
        add_load_list.AddRange(chara_model.GetLoadCommandList());
        // Writes the face-substituted path back into the evolve model itself, while the base
        // model's path is substituted only for this load.
        m_EvolveModel.evolve.model = m_EvolveModel.evolve.model.Replace("%s", chara_model.avatar.face);
        add_load_list.Add(new LoadCommand(m_EvolveModel.evolve.model, m_EvolveModel.evolve.modelVersion));
        add_load_list.Add(new LoadCommand(m_BaseEquipment.model.Replace("%s", chara_model.avatar.face), m_BaseEquipment.modelVersion));
        var gacha_controller = Singleton<GUIBgManager>.I.GetGachaController();
        Singleton<ResourceManager>.I.Load(add_load_list, (holders) => {
            gacha_controller.ReserveResource(holders);

            StartCoroutine(EvolveEvent(chara_model, holders));
        });
    }

    /// <summary>
    /// Clears handlers and the footer, then loads the wearer and the synthesized model with "%s"
    /// replaced by the face. Once loaded, the powder effect flies and fades out while the gacha
    /// controller shows the result.
    /// </summary>
    public void DispGouseiResult()
    {
        onEscape = null;
        onScreenTapped = null;
        GUIManager.CloseFooter();

        var chara_model = CreateResultModel(CompoModel.compo, m_CompoModel.mannequinModels);

        List<LoadCommand> add_load_list = new List<LoadCommand>();
        add_load_list.AddRange(chara_model.GetLoadCommandList());
        var src_model = m_CompoModel.compo.model.Replace("%s", chara_model.avatar.face);
        add_load_list.Add(new LoadCommand(src_model, m_CompoModel.compo.modelVersion));
        var gacha_controller = Singleton<GUIBgManager>.I.GetGachaController();
        Singleton<ResourceManager>.I.Load(add_load_list, (holders) =>
        {
            gacha_controller.ReserveResource(holders);
            var menu_powder = GUIManager.GetMenu<Menu_GouseiPowderSpawn>();
            menu_powder.FlyPowder();
            // The powder menu closes only after its half-second white fade finishes.
            menu_powder.WhiteFadeIn(0.5f, () => { menu_powder.Close(); });
            gacha_controller.DispResult(chara_model, CompoModel.compo, () => {
                // Great-success sound for a bonus synthesis, else the normal result sound. Input
                // is then enabled and the count-up coroutine starts.
                if (m_CompoModel != null && m_CompoModel.bonusFlag)
                {
                    Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.GouseiGreatSuccess, 1.0f, 1.0f);
                }
                else
                {
                    Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Gacha02, 1.0f, 1.0f);
                }
                ControllerEnabled = true;
                StartCoroutine(GouseiEvent());
            },()=> { isPlayingCameraAnimation = false; },false);
        });;
    }

    /// <summary>
    /// Shows the evolved equipment on the character like a synthesis result; input returns when
    /// the result display is up.
    /// </summary>
    IEnumerator EvolveEvent(CharaModel chara_model, Dictionary<string, ResourceHolder> holders)
    {
        bool shown = false;
        Singleton<GUIBgManager>.I.GetGachaController().DispResult(chara_model, m_EvolveModel.evolve, () => {
            Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Gacha02, 1.0f, 1.0f);
            ControllerEnabled = true;
            onEscape = OnEscapeEvolve;
            shown = true;
        }, () => { isPlayingCameraAnimation = false; }, false);
        // Keeps the coroutine alive until the display callback has enabled input and set the
        // escape handler.
        while (!shown)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Sets the layout and handlers, fills the panel from BaseEquipment, then walks leveling.levels
    /// one entry per level gained, filling the gauge for each. It hands over to
    /// SkillLevelUpAnimation when the entries run out or a level is left partly filled.
    /// </summary>
    IEnumerator GouseiEvent()
    {
        GoseiResult.SetActive(true);
        // Only body equipment with skill levels gets the tall window with skill rows.
        if (BaseEquipment.position == (int)EQUIPMENT_TYPE.BODY && BaseEquipment.maxSkillLevel > 0)
            ChangeCommonWindow(true);
        else
            ChangeCommonWindow(false);

        // Both flags go up together; the gacha controller callback clears the camera flag and
        // OnGouseiAnimationFinished clears the other.
        isPlayingGouseiAnimation = true;
        isPlayingCameraAnimation = true;
        onEscape = OnEscapeGousei;
        onScreenTapped = OnGouseiAnimationFinished;

        m_EquipName.text = BaseEquipment.name;
        GoseiResult.SetActive(true);
        SetupResultSymbol();
        GotExpLavel.SetText(0);
        _nowValueText.text = CompoModel.GetStartParameterValue().ToString();
        _endValueText.text = _nowValueText.text;
        GotSkillExpLavel.SetText(0);

        // Shows the first Link skill of the base equipment, if it has one; the label is left
        // unchanged otherwise.
        var base_link_skill = BaseEquipment.skills.Where(s => s.GetSkillType() == SkillType.Link).FirstOrDefault();
        if (base_link_skill != null)
        {
            _nowSkillText.text = base_link_skill.name;
        }

        m_CompoResultGauge.SetValue(BaseEquipment.GetCurrentExpRatio());
        m_CompoResultSkillGauge.SetValue(BaseEquipment.GetCurrentSkillExpRatio());
        SetResultLevel(BaseEquipment.level, BaseEquipment.maxLevel);
        SetResultSkillLevel(BaseEquipment.skillLevel, BaseEquipment.maxSkillLevel);

        if (m_CompoModel.bonusFlag)
        {
            GoseiResult_Successfull.gameObject.SetActive(true);
            GoseiResult_Successfull.Play();
        }
        else
        {
            GoseiResult_Successfull.gameObject.SetActive(false);
        }

        var level_model = CompoModel.leveling;
        int current_index = 0;
        // An empty levels list gives max_index -1, so the loop hands over to the skill animation
        // at once.
        int max_index = level_model.levels.Count - 1;

        var baseDuration = 1.0f;
        var duration = baseDuration;

        // Waits one frame so the panel set up above is shown before counting starts.
        yield return null;

        while (isPlayingGouseiAnimation)
        {
            if (current_index > max_index)
            {
                StartCoroutine("SkillLevelUpAnimation");
                yield break;
            }

            // Example: level steps 100 and 200 with a final experience of 250 give needed 100 and
            // acquired 100, ratio 1, so a level-up follows. On the next step, 200 to 350, acquired
            // is 50 of 150, ratio about 0.33, and the loop stops. Clamping keeps acquired between
            // 0 and the step size.
            var neccesaryExpForCurrentLevel = level_model.nextLevelExperiences[current_index] - level_model.currentLevelExperiences[current_index];
            var acquiredExpForCurrentLevel = Mathf.Clamp(GainedExp + BaseEquipment.currentExperience - level_model.currentLevelExperiences[current_index], 0, neccesaryExpForCurrentLevel);
            var ratio = (float)acquiredExpForCurrentLevel / neccesaryExpForCurrentLevel;
            // Each fill takes its share of a base that shrinks by 0.75 per level (1, 0.75,
            // 0.5625...), but never less than 0.2 s.
            duration = Mathf.Max(baseDuration * ratio, 0.2f);
            var animationFinished = false;

            GotExpLavel.SetValue(acquiredExpForCurrentLevel, duration);
            _nextLevelText.SetValue(neccesaryExpForCurrentLevel);
            // Snaps the remaining-to-next label to the full step, then counts it down over the
            // same duration as the gauge.
            _nextLevelText.SetValue(neccesaryExpForCurrentLevel - acquiredExpForCurrentLevel, duration);
            m_CompoResultGauge.SetValue(ratio, duration, () => animationFinished = true);

            baseDuration *= 0.75f;

            // Waits for the gauge's completion callback; a tap can end the run in the meantime,
            // and the while condition then stops the loop.
            while (!animationFinished)
                yield return null;

            // A partly filled step is the final level, so the count-up moves on to skills.
            if (acquiredExpForCurrentLevel < neccesaryExpForCurrentLevel)
            {
                StartCoroutine("SkillLevelUpAnimation");
                yield break;
            }

            StartLevelUpTextAnimation();
            // Shows the level reached at this step, resets the gauge for the next one, and sets
            // the end value to the stat for the equipment's slot.
            SetResultLevel(level_model.levels[current_index], BaseEquipment.maxLevel);
            m_CompoResultGauge.SetValue(0);

            var currentValue = 0;
            switch ((EQUIPMENT_TYPE)BaseEquipment.position) {
            case EQUIPMENT_TYPE.WEAPON:
                currentValue = level_model.atks[current_index];
                break;
            case EQUIPMENT_TYPE.BODY:
                currentValue = level_model.defs[current_index];
                break;
            case EQUIPMENT_TYPE.HEAD:
                currentValue = level_model.hps[current_index];
                break;
            }
            _endValueText.text = currentValue.ToString();
            current_index++;
        }
    }

    /// <summary>
    /// Jumps every label and gauge to its final value, stopping running animations first. Returns
    /// at once unless the count-up is running, so a second tap or a finishing coroutine does
    /// nothing.
    /// </summary>
    private void OnGouseiAnimationFinished()
    {
        if (!isPlayingGouseiAnimation)
            return;
        
        // A rise in awake value opens a dialog reporting the added parameter.
        if (BaseEquipment.awake < CompoModel.compo.awake)
        {
            var awakePowerUp = GameString.GetString(Message.Common_msg.AWAKE_POWERUP, -1);
            Dialog.Open("None", string.Format(awakePowerUp, CompoModel.compo.addedParamByAwake), EX2D_DialogType.OK, null);
        }
        isPlayingGouseiAnimation = false;
        // Level uses GetEndLevel while skill level and both gauges use the compo equipment's own
        // values.
        SetResultLevel(m_CompoModel.GetEndLevel(), m_CompoModel.compo.maxLevel);
        SetResultSkillLevel(m_CompoModel.compo.skillLevel, m_CompoModel.compo.maxSkillLevel);
        _nowValueText.text = m_CompoModel.GetStartParameterValue().ToString();
        _endValueText.text = m_CompoModel.GetEndParameterValue().ToString();

        var series_link_skill = m_CompoModel.compo.skills.Where(s => s.GetSkillType() == SkillType.Link).FirstOrDefault();
        if (series_link_skill!=null)
        {
            _nowSkillText.text = series_link_skill.name;
        }
        m_CompoResultGauge.Stop ();
        m_CompoResultGauge.SetValue(m_CompoModel.compo.GetCurrentExpRatio());
        m_CompoResultSkillGauge.Stop ();
        m_CompoResultSkillGauge.SetValue(m_CompoModel.compo.GetCurrentSkillExpRatio());

        _nextLevelText.Stop();
        _nextLevelText.SetValue(m_CompoModel.compo.GetNecessaryExpForNextLevel());
        _nextSkillLevelText.Stop();
        _nextSkillLevelText.SetValue(m_CompoModel.compo.GetNecessarySkillExpForNextLevel());

        GotExpLavel.SetText(GainedExp);
		GotSkillExpLavel.SetText(GainedSkillExp);

        var baseEquipSkill = this.BaseEquipment.skills.Where(s => s.GetSkillType() == SkillType.Link).FirstOrDefault();

        // The skill message appears only when skill level rose and the Link skill of the result
        // differs by id from the base's.
        if (this.BaseEquipment.skillLevel < m_CompoModel.compo.skillLevel &&
            series_link_skill != null && baseEquipSkill != null &&
            baseEquipSkill.id != series_link_skill.id)
        {
            Dialog.Open("None", m_CompoModel.skillLevelUpMessage, EX2D_DialogType.OK, null);
        }

        // Cleared last because every step above still reads the base equipment.
        BaseEquipment = null;
    }

    /// <summary>
    /// Applies the expanded or original layout constants to the window and backgrounds, and toggles
    /// all three skill UI objects with it.
    /// </summary>
    private void ChangeCommonWindow(bool isSkill)
    {
        if (isSkill)
        {
            CommonWindow.height = WINDOWEXPANDSIZE;
            CommonWindow.Commit();
            foreach(Transform t in Bgs)
            {
                t.localScale = t.localScale.YReplacedBy(OFFSETBGSCALEY);
                t.localPosition = t.localPosition.YReplacedBy(OFFSETBGPOSITION);
            }
            SkillLevelUI.SetActive(true);
			GoseiResult_SkillExp.SetActive (true);
			GoseiResult_SkillLevel.SetActive (true);
        }
        else
        {
            CommonWindow.height = WINDOWORIGSIZE;
            CommonWindow.Commit();
            foreach(Transform t in Bgs)
            {
                t.localScale = t.localScale.YReplacedBy(OFFSETBGORIGSCALEY);
                t.localPosition = t.localPosition.YReplacedBy(OFFSETBGORIGPOSITION);
            }
            SkillLevelUI.SetActive(false);
			GoseiResult_SkillExp.SetActive (false);
			GoseiResult_SkillLevel.SetActive (false);
        }
    }

    /// <summary>
    /// Fills the skill gauge once per skill level gained, then finishes the whole result. A tap
    /// during the fills ends it early through OnGouseiAnimationFinished.
    /// </summary>
    IEnumerator SkillLevelUpAnimation()
    {
        int current_index = 0;
        // Number of skill levels gained minus one; e.g. skill level 1 before and 3 after gives 1,
        // so two passes.
        int max_index = m_CompoModel.compo.skillLevel - BaseEquipment.skillLevel - 1;

        var baseDuration = 1.0f;
        var duration = baseDuration;

        // Equipment that is not body and has no skill levels skips straight to the final display.
        if(BaseEquipment.position != (int)EQUIPMENT_TYPE.BODY && BaseEquipment.maxSkillLevel <= 0)
        {
            OnGouseiAnimationFinished();
            yield break;
        }

        while (isPlayingGouseiAnimation)
        {
            if (current_index > max_index)
            {
                OnGouseiAnimationFinished();
                yield break;
            }

            // Every pass uses the base equipment's remaining skill experience, so needed and
            // acquired are the same on each pass.
            var neccesaryExpForCurrentLevel = (BaseEquipment.nextSkillLevelExperience - BaseEquipment.currentSkillExperience);
            var acquiredExpForCurrentLevel = Mathf.Clamp(GainedSkillExp, 0, neccesaryExpForCurrentLevel);
            var ratio = (float)acquiredExpForCurrentLevel / neccesaryExpForCurrentLevel;
            duration = Mathf.Max(baseDuration * ratio, 0.2f);
            var animationFinished = false;

            // The acquired amount is split over the passes left. With acquired 40 and max_index 1,
            // the first pass shows 20 and the second 40.
            GotSkillExpLavel.SetValue(acquiredExpForCurrentLevel/(max_index-current_index+1), duration);
            _nextSkillLevelText.SetValue(neccesaryExpForCurrentLevel); //現在ゲージレベルの定数値
            _nextSkillLevelText.SetValue(neccesaryExpForCurrentLevel - acquiredExpForCurrentLevel/(max_index - current_index + 1), duration); //現在ゲージレベルの算出値
            m_CompoResultSkillGauge.SetValue(ratio, duration, () => animationFinished = true);

            baseDuration *= 0.75f;

            while (!animationFinished)
                yield return null;

            // A gauge that does not fill ends the animation and shows the final values.
            if (acquiredExpForCurrentLevel < neccesaryExpForCurrentLevel)
            {
                OnGouseiAnimationFinished();
                yield break;
            }

            StartLevelUpTextAnimation();
            // Counts up toward the final skill level: with final level 3 and max_index 1, it shows
            // 2 on the first pass and 3 on the second.
            SetResultSkillLevel(m_CompoModel.compo.skillLevel-(max_index-current_index), BaseEquipment.maxSkillLevel);
            m_CompoResultSkillGauge.SetValue(0);
            current_index++;
        }

    }

}
