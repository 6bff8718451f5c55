/*
 * Runs a step-based UI tutorial as a persistent singleton that highlights one named button at a
 * time in a menu. At startup it loads the step list from Resources and creates an arrow and a
 * frame object, which are kept hidden under the manager. CheckUserState picks m_TutStep from the
 * user's tutorial flags and the open menu, and SetCurrent turns that index into Current.
 * OpenTutObjects checks the target menu and the level limit, then SetupObjects fills the talk
 * dialog and places the arrow and frame on the matching child transform. Next restores the menu's
 * back key, advances the step, and can reopen after a delay. Menus call the IsMatch and
 * CheckTutorialButton methods to decide whether a touch is allowed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// UITutorial管理クラス
/// </summary>
public class UITutorialManager : Singleton<UITutorialManager>
{
    // チュートリアルスキップフラグ
    public bool m_IsSkip = false;

    // 指定ボタン以外隠すかどうか
    [SerializeField]
    private bool m_IsHideButton = false;

    // 参照パラメータキーワード
    [SerializeField]
    private List<string> m_ParamKeyList;
    /// <summary>
    /// The steps in order; m_TutStep indexes into it. It is taken from the loaded asset or rebuilt
    /// from m_ParamKeyList.
    /// </summary>
    [SerializeField]
    private List<UITutorialParam> m_ParamList;
    /// <summary>
    /// Start step of each tutorial. CheckUserState reads positions 0 to 8, which follow the order
    /// of QUEST through ELEMENT_EQUIP in TUT_TYPE.
    /// </summary>
    [SerializeField]
    private List<int> m_ParamStepList;

    // 参照パラメータリスト
    private UITutorialParamList m_Param;

    // 現在のパラメータ
    [SerializeField]
    private UITutorialParam m_CurrentParam;
    // 現在表示しているチュートリアルのStep
    [SerializeField]
    private int m_TutStep = 0;

    /// <summary>
    /// Talk dialog menu, filled lazily by CacheTalk or TalkCache. Until it is set, DialogPoh
    /// returns null and the dialog placement is skipped.
    /// </summary>
    private Menu_TalkOutGame m_CacheTalk;
    /// <summary>
    /// Handler found inside the talk dialog on first access, then reused for every later placement
    /// and reset.
    /// </summary>
    private PositionOrientationHandler m_DialogPoh;

    /// <summary>
    /// Taken from the arrow prefab in LoadArrow. SetupObjects writes per-orientation offsets into
    /// it, and OHReset applies them again later.
    /// </summary>
    private PositionOrientationHandler m_Poh;
    private RotationOrientationHandler m_Roh;

    /// <summary>
    /// While idle it sits under this object. SetupObjects reparents it to the target, and
    /// CloseTutObjects brings it back.
    /// </summary>
    [SerializeField]
    private GameObject m_Arrow;
    /// <summary>
    /// The child that bounces, which leaves the arrow root free for the orientation handlers.
    /// </summary>
    [SerializeField]
    private GameObject m_ArrowSprite;

    // モザイク用オブジェクト
    [SerializeField]
    private GameObject m_Frame;
    /// <summary>
    /// Border sprite whose width, height and scale are set to the highlighted target's size in
    /// SetupObjects.
    /// </summary>
    [SerializeField]
    private exSpriteBorder m_FrameSprite;

    /// <summary>
    /// Resources folder that holds the step list asset and the individual step assets.
    /// </summary>
    public readonly string PARAM_PATH = "Data/UITut/";

    /// <summary>
    /// A value above -1 outside release builds makes CheckUserState use it as the lowest step,
    /// ignoring the user flags. Initialize forces -1 in release.
    /// </summary>
    public int m_ForceId = -1;

    /// <summary>
    /// Menu currently highlighted. It is set in SetupObjects and cleared by SetCurrent, and Next
    /// uses it to give the back key back.
    /// </summary>
    private EX2D_GUIController m_CurrentController;
    // ダイアログ会話中にフラグ
    private bool m_IsTalking = false;

    /// <summary>
    /// Back-key state saved just before SetupObjects turns the key off. It is restored by Next or
    /// by the talk-close branch of OnForward.
    /// </summary>
    private bool m_CacheBackKeyEnabled;
    /// <summary>
    /// Last user data passed to CheckUserState; a null argument keeps the earlier value.
    /// OpenTutObjects reads its level for the step's levelLimit.
    /// </summary>
    private MyModel m_CacheMyModel;

    // ダイアログのデフォルト座標
    private Vector2 DefOfsPortraitTalk = new Vector2(0.5f, 0.7f);
    /// <summary>
    /// Portrait and landscape dialog positions that CloseTutObjects writes back after a step moved
    /// the dialog.
    /// </summary>
    private Vector2 DefOfsLandscapeTalk = new Vector2(0.5f, 0.75f);

    //----------------------------------------
    // チュートリアルId
    //----------------------------------------
    private enum TUT_TYPE
    {
        /// <summary>
        /// QUEST through ELEMENT_EQUIP take the values 0 to 8 in declaration order, so MAX is 9.
        /// </summary>
        NONE = -1,               // チュートリアル完了後
        QUEST,                   // クエストから進めていくかのチュートリアル
        EQUIP,                   // 装備変更のチュートリアル
        COMPO,                   // 錬金のチュートリアル
        GACHA,                   // ガチャのチュートリアル
        MULTI,                   // マルチプレイのチュートリアル
        EQUIP2,                  // 装備画面＋フッターのチュートリアル
        ELEMENT_LIST,            // 属性変更画面
        ELEMENT_EVOLVE,          // 属性強化画面
        ELEMENT_EQUIP,           // 属性装備画面
        MAX                      // 表示数
    }

    //----------------------------------------
    // 設定変数
    //----------------------------------------
    // フレーム
    [SerializeField]
    private float m_FrameScaleRateForSprite = 1.2f;
    /// <summary>
    /// Frame size multipliers. With the default 1.2, a sprite measuring 50x20 gets a 60x24 frame; a
    /// border target measuring 100x40 gets 90x36 at 0.9.
    /// </summary>
    [SerializeField]
    private float m_FrameScaleRateForBorder = 0.9f;

    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override void Initialize()
    {
        // Keeps the manager, and the arrow and frame parented under it, alive across scene loads.
        DontDestroyOnLoad(gameObject);

        // Release builds drop the skip flag and the forced step, so only the user's flags choose
        // the step.
        if (Property.release)
        {
            m_IsSkip = false;
            m_ForceId = -1;
        }
        m_TutStep = 0;
        m_CurrentParam = null;
        // Loading runs as a coroutine, one part per frame, because SetupObjects can reload missing
        // parts on its own.
        StartCoroutine(LoadParamCorutine());
    }

    /// <summary>
    /// パラメータ読み込み
    /// </summary>
    public void LoadParam()
    {
        // Calling this again is cheap: the step list loads only while m_Param is null, and the
        // arrow and frame are created only if missing. The coroutine still ends by hiding the
        // objects.
        StartCoroutine(LoadParamCorutine());
    }
    /// <summary>
    /// The final CloseTutObjects makes a newly created arrow and frame start hidden and parented to
    /// this object.
    /// </summary>
    public IEnumerator LoadParamCorutine()
    {
        LoadParamList();
        yield return null;

        LoadArrow();
        yield return null;

        LoadFrame();
        yield return null;

        CloseTutObjects();
    }

    /// <summary>
    /// パラメータリスト読み込み
    /// </summary>
    void LoadParamList()
    {
        // The step list is read once; later calls keep the lists already loaded.
        if (m_Param == null)
        {
            // パラメータハブ読み込み
            UITutorialParamList paramList = Resources.Load(PARAM_PATH + "UITutorialParamList") as UITutorialParamList;

            // When the list asset exists, its lists are used directly and the key list is rebuilt
            // from the names of its non-null entries, so the keys mirror the asset.
            if (paramList != null)
            {
                m_Param = paramList;
                m_ParamList = m_Param.m_ParamList;
                m_ParamStepList = m_Param.m_ParamStepList;

                if (m_ParamKeyList == null)
                {
                    m_ParamKeyList = new List<string>();
                }
                m_ParamKeyList.Clear();

                // Null entries get no key but stay in m_ParamList, so step indices keep their
                // positions.
                m_Param.m_ParamList.ForEach(param =>
                    {
                        if (param != null)
                        {
                            m_ParamKeyList.Add(param.name);
                        }
                    });
            }
            else
            {
                // キーリストからパラメータリスト登録
                if (m_ParamList == null)
                {
                    m_ParamList = new List<UITutorialParam>();
                }
                // Without the list asset, each key is loaded as its own step asset. A key whose
                // asset is not found is skipped, so the steps after it move down by one index.
                m_ParamList.Clear();

                foreach(string key in m_ParamKeyList)
                {
                    UITutorialParam ut = Resources.Load(PARAM_PATH + key) as UITutorialParam;
                    if (ut != null)
                    {
                        m_ParamList.Add(ut);
                    }
                }
            }

            // チュートリアルスキップ
            if (m_IsSkip)
            {
                // Putting the step at the list count makes SetCurrent yield a null Current, so no
                // tutorial shows.
                m_TutStep = m_ParamList.Count;
            }
        }
    }

    /// <summary>
    /// 矢印読み込み
    /// </summary>
    void LoadArrow()
    {
        // go is only assigned when the arrow has to be created.
        GameObject go = null;

        if (m_Arrow == null)
        {
            // 矢印ロード
            go = Instantiate(Resources.Load("Prefabs/UI/UITutArrow")) as GameObject;
            // Parented under the manager so that it survives scene loads with it. After the
            // handlers are fetched, the child sprite gets a pingPong tween of 40 local units on y
            // every 0.25 s.
            m_Arrow = go;
            m_Arrow.transform.parent = transform;

            // The prefab is expected to have a child named ArrowSprite; the bounce tween runs on
            // that child.
            m_ArrowSprite = m_Arrow.transform.FindChildByName("ArrowSprite").gameObject;

            // ポジションを初期化
            m_Poh = m_Arrow.GetComponent<PositionOrientationHandler>();
            // Both handlers sit on the arrow root and are written by SetupObjects for each step.
            m_Roh = m_Arrow.GetComponent<RotationOrientationHandler>();

            // 上下微運動
            iTween.MoveTo(m_ArrowSprite,
                iTween.Hash("y", 40f, "islocal", true, "time", .25f,
                            "easetype", iTween.EaseType.easeOutQuad,
                            "looptype", iTween.LoopType.pingPong)
                            );
        }
    }

    /// <summary>
    /// フレーム読み込み
    /// </summary>
    void LoadFrame()
    {
        // The frame is created only when missing, so the call from SetupObjects is cheap once it
        // exists.
        GameObject go = null;

        //----------------------------------------
        // フレーム対象読み込み
        //----------------------------------------
        if (m_Frame == null)
        {
            // Close対象ロード
            go = Instantiate(Resources.Load("Prefabs/UI/UITutFrame")) as GameObject;
            m_Frame = go;
            m_Frame.transform.parent = transform;

            // The prefab is expected to have a FrameSprite child with an exSpriteBorder; its width
            // and height are set per target.
            m_FrameSprite = m_Frame.transform.FindChildByName("FrameSprite").GetComponent<exSpriteBorder>();
        }
    }

    /// <summary>
    /// Talkパネルチェック
    /// </summary>
    private void TalkCache()
    {
        // キャッシュチェック
        if (m_CacheTalk == null)
        {
            // The lookup runs only while nothing is cached. The tutorial objects are then hidden,
            // which also resets the dialog handler once DialogPoh can find it.
            m_CacheTalk = GUIManager.GetMenu<Menu_TalkOutGame>(false);

            CloseTutObjects();
        }
    }

    /// <summary>
    /// Every public entry point that changes the step returns early outside this scene, so loading
    /// other scenes leaves the tutorial state as it was.
    /// </summary>
    private bool IsUIScene()
    {
        // Compares the name of the loaded level with UIScene exactly.
        if (!Application.loadedLevelName.Equals("UIScene")) { return false; }
        return true;
    }

    /// <summary>
    /// ユーザーの進行状況チェック
    /// </summary>
    public void CheckUserState(EX2D_GUIController controller, MyModel userData = null, CharaModels characters = null, EquipmentsModel equipments = null)
    {
        // Chooses the step for the menu that called it and ends in SetCurrent. Without a skip or
        // forced step, it starts from -1 and keeps -1 when nothing matches.
        if (!IsUIScene()) { return; }

        if (userData != null)
        {
            // Stored only when given, so a later call without user data keeps the level used by
            // OpenTutObjects.
            m_CacheMyModel = userData;
        }

        // スキップ中
        if (m_IsSkip) { return; }

        // かぶりチェック
        if (m_ForceId > -1 && !Property.release)
        {
            // 始め順より少ないIDの場合強制現在ステップに変えておく
            if (m_TutStep < m_ForceId)
            {
                // A forced step only raises the step. With force 5, step 2 becomes 5, and step 7
                // stays 7. So steps taken by Next past the forced one survive later calls.
                m_TutStep = m_ForceId;
            }
        }
        else
        {
            // 初期化
            m_TutStep = -1;

            // ユーザーチュートリアルフラグ取得
            LoginManager lm = Singleton<LoginManager>.I;

            // A true flag means that tutorial is not offered again. Several flags are then set to
            // true below from the user's data.
            bool is_quest = lm.CheckTutorial(TUTORIAL_FLAG.QUEST);
            bool is_quest2 = lm.CheckTutorial(TUTORIAL_FLAG.QUEST2);
            bool is_equip = lm.CheckTutorial(TUTORIAL_FLAG.EQUIP);
            bool is_equip2 = lm.CheckTutorial(TUTORIAL_FLAG.EQUIP2);
            bool is_compo = lm.CheckTutorial(TUTORIAL_FLAG.COMPO);
            bool is_gacha = lm.CheckTutorial(TUTORIAL_FLAG.GACHA);
            bool is_multi = lm.CheckTutorial(TUTORIAL_FLAG.MULTI);
            bool is_element_list = lm.CheckTutorial(TUTORIAL_FLAG.ELEMENT_LIST);
            bool is_element_evolve = lm.CheckTutorial(TUTORIAL_FLAG.ELEMENT_EVOLVE);
            bool is_element_equip = lm.CheckTutorial(TUTORIAL_FLAG.ELEMENT_EQUIP);

            // An unfinished equip flag is also checked against the leader's body equipment. charas
            // is read right after get returns, so it is null unless the callback has run by then;
            // null counts as done.
            if (!is_equip)
            {
                // 現在のキャラデータ
                CharaModel[] charas = null;
                Singleton<LocalCacheManager>.I.UserChara.get(models =>
                {
                    charas = models.charas.ToArray();
                });

                if (charas == null)
                {
                    is_equip = true;
                }
                else
                {
                    foreach(CharaModel c in charas)
                    {
                        // Only leader entries are checked. The first leader whose body equipment
                        // id is neither of the two listed ids marks equip as done.
                        if (!c.leader) { continue; }

                        // 初期装備じゃなかった場合は外部で装備を変えた場合
                        if (c.body.equipmentId != 20002 && c.body.equipmentId != 20003)
                        {
                            is_equip = true;
                            break;
                        }
                    }
                }
            }

            if (!is_compo)
            {
                // 現在所持している装備
                if (equipments != null)
                {
                    // Compo stays unfinished only when some owned equipment has a material other
                    // than 99. If no equipment model is passed, compo counts as done.
                    List<EquipmentModel> es = equipments.equipments.FindAll(e => e.material != 99 );
                    is_compo = (es.Count == 0);
                }
                else
                {
                    is_compo = true;
                }
            }

            // Menus are matched by exact type, so a subclass of Menu_Home would not match.
            if (controller.GetType().Equals(typeof(Menu_Home)))
            {
                if (!is_quest)
                {
                    // On Home the order is quest, then equip, then, once QUEST2 is set, gacha,
                    // then multi. For example, with quest, equip and gacha done and QUEST2 set, it
                    // picks [4].
                    m_TutStep = m_ParamStepList[0];
                }
                else if (!is_equip)
                {
                    m_TutStep = m_ParamStepList[1];
                }
                else if (is_quest2)    // QUEST2はQUESTをクリアした人
                {
                    if (!is_gacha)
                    {
                        m_TutStep = m_ParamStepList[3];
                    }
                    else if (!is_multi)
                    {
                        m_TutStep = m_ParamStepList[4];
                        // The multi flag is set as soon as its step is chosen, so it is offered
                        // once even if the player leaves before finishing.
                        lm.SetTutorialOn(TUTORIAL_FLAG.MULTI);
                    }
                }
            }
            else if (controller.GetType().Equals(typeof(Menu_Kyoka)))
            {
                if (!is_compo)
                {
                    // Only the enhance menu offers compo, and only when the check above left it
                    // unfinished.
                    m_TutStep = m_ParamStepList[2];
                }
            }
            else if (controller.GetType().Equals(typeof(Menu_EquipmentChangeList)))
            {
                if (is_quest2 && !is_equip2)
                {
                    // EQUIP2 needs QUEST2, and it is marked done at the moment it is chosen.
                    m_TutStep = m_ParamStepList[5];
                    lm.SetTutorialOn(TUTORIAL_FLAG.EQUIP2);
                }
            }

            //----------------------------------------
            // 属性関連
            //----------------------------------------
            if (!is_element_list && controller.GetType().Equals(typeof(Menu_ElementList)))
            {
                // The element checks run after the menu chain but match their own menu types, so
                // each one applies only on its own screen.
                m_TutStep = m_ParamStepList[6];
            }
            else if (!is_element_evolve && controller.GetType().Equals(typeof(Menu_ElementKyoka)))
            {
                m_TutStep = m_ParamStepList[7];
            }
            else if (!is_element_equip && controller.GetType().Equals(typeof(Menu_ElementEquip)))
            {
                m_TutStep = m_ParamStepList[8];
            }

            if (m_TutStep == -1)
            {
                // With no match the step is set past the step list (its empty steps count too),
                // which makes Current null in SetCurrent.
                m_TutStep = m_ParamList.Count;
            }
        }

        // セット
        SetCurrent();
    }

    /// <summary>
    /// 現在のパラメータ取得
    /// </summary>
    public void SetCurrent()
    {
        // Outside the UI scene, Current and the highlighted menu are left untouched.
        if (!IsUIScene()) { return; }

        // クリア済み
        if (m_TutStep < m_ParamList.Count)
        {
            // The step maps straight to a list index. Any step at or past the count means no
            // tutorial.
            m_CurrentParam = m_ParamList[m_TutStep];
        }
        else
        {
            m_CurrentParam = null;
        }
        // Clearing this means that after a fresh SetCurrent, Next will not restore the back key of
        // a menu set up before.
        m_CurrentController = null;
    }

    /// <summary>
    /// 次のチュートリアルへ
    /// </summary>
    public bool Next()
    {
        // Advances one step. It returns the previous step's isTalkedClose only when a reopen was
        // started, and false otherwise.
        if (!IsUIScene()) { return false; }

        // 完了していたら
        UITutorialParam before = Current;
        // Both are captured before SetCurrent, because SetCurrent clears m_CurrentController and
        // replaces Current.
        EX2D_GUIController beforeController = m_CurrentController;

        // 前の戻るキー状態を反映
        if (m_CurrentController != null)
        {
            // Gives the highlighted menu back the back-key state that SetupObjects saved before
            // turning it off.
            m_CurrentController.BackKeyEnabled = m_CacheBackKeyEnabled;
        }

        // 前のパラメータから次のパラメータの参照
        bool isCameraView = (Current != null && Current.isTalkedClose);

        // 次のチュートリアルへ
        m_TutStep++;
        // The new Current is needed before the dialog check below decides whether to close the
        // talk.
        SetCurrent();

        // 会話終了
        {
            // The dialog closes only when the new step has no messages; otherwise SetupObjects
            // refills it.
            if (m_CacheTalk != null && m_CacheTalk.gameObject.activeInHierarchy)
            {
                if (Current == null || Current.talkMessageKeyList.Count() <= 0)
                {
                    m_CacheTalk.Close("None");
                }
            }
        }

        // チュートリアルのオブジェクトを一旦閉じる
        CloseTutObjects();

        // 次を開く
        bool isOpen = (before != null && (before.nextToOpen || before.isTalkeToNext));
        // A reopen happens when the previous step asked for it. The previous menu is preferred,
        // otherwise the new step's target menu is used, after the previous step's nextOpenWaitSec.
        if (isOpen && beforeController != null)
        {
            StartCoroutine(OpenTutObjects(beforeController, before.nextOpenWaitSec));

            return isCameraView;
        }
        else if(isOpen && Current != null && !string.IsNullOrEmpty(Current.targetMenuName))
        {
            // The menu is looked up by the new step's target name, but the wait still comes from
            // the previous step.
            StartCoroutine(OpenTutObjects(GUIManager.GetMenu(Current.targetMenuName), before.nextOpenWaitSec));

            return isCameraView;
        }
        // Without a reopen, the objects stay hidden until something calls OpenTutObjects.
        return false;
    }

    /// <summary>
    /// Compares targetMenuName with type.ToString(), which is the namespace-qualified type name, or
    /// with name. It is false with no step, with an empty target, or when both inputs are missing.
    /// </summary>
    public bool IsMatchMenu(Type type, string name = "")
    {
        if (Current == null) { return false; }
        if (string.IsNullOrEmpty(Current.targetMenuName) || (type == null && string.IsNullOrEmpty(name))) { return false; }
        if ((type != null && Current.targetMenuName.Equals(type.ToString())) || Current.targetMenuName.Equals(name)) { return true; }

        return false;
    }

    /// <summary>
    /// Returns true to allow a touch when there is no step, no target button or no name. Otherwise
    /// it matches case-insensitively against the target button or the child sprite name, so
    /// "QuestBtn" matches "QUESTBTN".
    /// </summary>
    public bool IsMatchButton(string name)
    {
        if (Current == null) { return true; }
        if (!Current.isEnableControll) { return false; }
        if (string.IsNullOrEmpty(Current.targetButtonName) || string.IsNullOrEmpty(name)) { return true; }
        if (m_IsTalking) { }
        if (Current.targetButtonName.ToUpper().Equals(name.ToUpper()) || Current.childSpriteName.ToUpper().Equals(name.ToUpper())) { return true; }

        return false;
    }

    /// <summary>
    /// Gate for menu buttons: everything passes when no step is active, and nothing passes in a
    /// menu other than the target.
    /// </summary>
    public bool CheckTutorialButton(EX2D_GUIController controller, string name)
    {
        // 現在の設定がなければアウト
        if (Current == null) { return true; }

        // コントローラーがmatchしてなければアウト
        if (!IsMatchMenu(controller.GetType())) { return false; }

        //----------------------------------------
        // メニューの名称が同じでさらにタッチしたボタンと名称がmatchしていたら
        //----------------------------------------
        if (IsMatchButton(name.Replace("(Clone)", string.Empty)))
        {
            // Instantiated objects carry a "(Clone)" suffix, which is removed above so
            // "QuestBtn(Clone)" is compared as "QuestBtn".
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Waits at least one frame, plus the delay when it is positive, so the menu can finish
    /// opening. The bool result of the synchronous overload is dropped.
    /// </summary>
    public IEnumerator OpenTutObjects(EX2D_GUIController controller, float delay)
    {
        // 表示タイミングを遅らせる
        yield return null;

        // ディレイ
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        OpenTutObjects(controller);
    }
    /// <summary>
    /// Shows the current step on the given menu after it passes the target menu, footer and level
    /// checks.
    /// </summary>
    public bool OpenTutObjects(EX2D_GUIController controller)
    {
        // チュートリアル未登録
        if (Current == null || controller == null) { return false; }

        // マッチしてるか
        EX2D_GUIController c = GUIManager.GetMenu(Current.targetMenuName);

        // チュートリアル対象メニュー未登録
        if (c == null) { return false; }
        // Either the caller or the looked-up target must match by type name. For a footer target,
        // the next check is skipped, so the highlight can open from any menu that got this far.
        if (!IsMatchMenu(controller.GetType()) && !IsMatchMenu(c.GetType())) { return false; }

        // フッター
        if (!c.GetType().Equals(typeof(Menu_Footer)))
        {
            // メニューマッチ
            if (!controller.GetType().Equals(c.GetType()) && !IsMatchMenu(c.GetType())) { return false; }
        }

        // 表示関係
        {
            // レベル制限
            if (Current.levelLimit >= 0)
            {
                // レベルが足りていない
                if (m_CacheMyModel.lv < Current.levelLimit)
                {
                    // A level below levelLimit clears Current but keeps m_TutStep, so the step
                    // comes back on the next SetCurrent. This needs m_CacheMyModel set by an
                    // earlier CheckUserState.
                    Current = null;
                    return false;
                }
            }
        }

        // セットアップ
        SetupObjects(controller);

        // true only means setup was started; SetupObjects may still show no arrow or frame if no
        // target is found.
        return true;
    }

    /// <summary>
    /// Needs a non-null Current. Callers reach it through OpenTutObjects, which checks that.
    /// </summary>
    public bool SetupObjects(EX2D_GUIController controller)
    {
        // オブジェクトが存在しなかったらエラー対策ロード
        LoadArrow();
        // Creates the arrow and frame again if they were destroyed since loading.
        LoadFrame();

        // 調査箇所をセット
        if (IsMatchMenu(controller.GetType()))
        {
            // The given menu is used when it matches by type; otherwise the target menu is looked
            // up by name, as for footer targets.
            m_CurrentController = controller;
        }
        else
        {
            m_CurrentController = GUIManager.GetMenu(Current.targetMenuName);
        }

        // 戻るキーOFF
        m_CacheBackKeyEnabled = m_CurrentController.BackKeyEnabled;
        // The saved state is what Next restores. Opening and Home get the key back right away, yet
        // the saved value is still written back later.
        m_CurrentController.BackKeyEnabled = false;

        // メニューを開く強制処理（初期化とか）
        if (m_CurrentController.GetType().Equals(typeof(Menu_Opening)) ||
            m_CurrentController.GetType().Equals(typeof(Menu_Home)))
        {
            m_CurrentController.BackKeyEnabled = true;
        }

        //----------------------------------------
        // ダイアログ会話処理
        //----------------------------------------
        m_IsTalking = false;
        // Message keys are enum names of Message.Common_msg; Enum.Parse throws on a name that does
        // not exist. Empty keys and keys whose text resolves empty are skipped.
        if (Current.talkMessageKeyList.Count > 0)
        {
            List<string> strings = new List<string>();
            strings.Clear();

            foreach(string tut in Current.talkMessageKeyList)
            {
                // 文字列が入ってたら
                if (!string.IsNullOrEmpty(tut))
                {
                    Message.Common_msg m = (Message.Common_msg)Enum.Parse(typeof(Message.Common_msg), tut);
                    string str = GameString.GetString(m);

                    if (!string.IsNullOrEmpty(str))
                    {
                        strings.Add(str);
                    }
                }
            }

            // 実際に登録する文字列があれば
            if (strings.Count() > 0)
            {
                // Copied into locals so that OnForward acts on this step's settings even after
                // Next or a null assignment has changed Current.
                bool itc = Current.isTalkedClose;
                bool nto = Current.isTalkeToNext;
                bool iar = Current.isArrow;
                bool is_btn = !string.IsNullOrEmpty(Current.targetButtonName);
                bool olb = Current.onEndRequestAPILoginbonus;

                // The dialog moves to this step's offsets. The z value is also written into
                // localPosition, so depth applies before Reposition runs.
                if (CacheTalk != null && DialogPoh != null)
                {
                    DialogPoh.portraitPosition = Current.ofsPortraitTalk;
                    DialogPoh.landscapePosition = Current.ofsLandscapeTalk;
                    DialogPoh.PortraitZ = Current.ofsTalkZ;
                    DialogPoh.LandscapeZ = Current.ofsTalkZ;
                    Vector3 pos = DialogPoh.transform.localPosition;
                    pos.z = Current.ofsTalkZ;
                    DialogPoh.transform.localPosition = pos;

                    DialogPoh.Reposition();
                }

                // Old text is cleared so that only this step's messages play.
                CacheTalk.ClearText();
                CacheTalk.SetMessages(strings);

                // Uses ERIE_NORMAL unless the step names a face other than NONE.
                UICharaFace.FACE_TYPE type = UICharaFace.FACE_TYPE.ERIE_NORMAL;
                if (Current.faceType != UICharaFace.FACE_TYPE.NONE)
                {
                    type = Current.faceType;
                }

                // セリフ
                CacheTalk.SetChara(type, () =>
                {
                    // The dialog opens and starts talking only once SetChara has finished and
                    // called back.
                    CacheTalk.Open("None");
                    CacheTalk.Talk();
                });

                // 戻るボタンを書き換える
                CacheTalk.OnForward = () =>
                {
                    // Replaced on every setup. talkToNext advances. talkedClose without a target
                    // button closes the dialog and clears Current. With a button, it closes and
                    // advances only if no arrow is shown.
                    m_IsTalking = false;
                    if (nto)
                    {
                        Next();
                        Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Click);
                    }
                    else if (itc)
                    {
                        if (!is_btn)
                        {
                            // Login bonus opening is requested only on the plain close path,
                            // before the dialog closes.
                            if (olb)
                            {
                                GUIManager.GetMenu<Menu_LoginBonus>(false).CheckToOpen();
                            }

                            m_CacheTalk.Close("None");
                            // The menu gets back its own back key, as Next gives it.
                            if (m_CurrentController != null)
                            {
                                m_CurrentController.BackKeyEnabled = m_CacheBackKeyEnabled;
                            }
                            // Current is cleared but the step is not advanced, so a later
                            // SetCurrent shows this step again.
                            Current = null;
                        }
                        else
                        {
                            m_CacheTalk.Close("None");

                            // With an arrow, the step stays so that pressing the highlighted
                            // button moves on. Without an arrow, closing the talk advances
                            // directly.
                            if (!iar)
                            {
                                Next();
                                Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Click);
                            }
                        }
                    }
                };

                // Stays true while the dialog is open; OnForward clears it.
                m_IsTalking = true;
            }
        }

        // 対象になってるオブジェクト
        Transform[] ts = m_CurrentController.transform.GetComponentsInChildren<Transform>(true);
        // The search covers inactive children too, and the first match in hierarchy order wins.
        Transform target = null;
        TutorialObjectRectangle tor = null;
        exSprite s = null;
        exSpriteBorder sb = null;
        BoxCollider box = null;

        Debug.Log("//----------");
        foreach (Transform t in ts)
        {
            Debug.Log(t.name + " vs " + Current.targetButtonName);

            // The name match ignores case and the "(Clone)" suffix.
            if (t.name.Replace("(Clone)", string.Empty).ToUpper().Equals(Current.targetButtonName.ToUpper()))
            {
                // 変則的な探索特殊処理
                // ターゲットボタン名が指定されていたらそっちを優先する
                Transform sc = null;
                if (!string.IsNullOrEmpty(Current.childSpriteName))
                {
                    // With childSpriteName set, a direct child of that name becomes the target. If
                    // it is missing, the matched transform itself is used below.
                    sc = t.FindChild(Current.childSpriteName);

                    if (sc != null)
                    {
                        target = sc;
                        tor = target.GetComponent<TutorialObjectRectangle>();
                        s = target.GetComponent<exSprite>();
                        sb = target.GetComponent<exSpriteBorder>();
                        box = target.GetComponent<BoxCollider>();

                        break;
                    }
                }
                else
                {
                    // 装備変更だったらとりあえず武器から選択する
                    if (m_CurrentController.GetType().ToString().Equals("Menu_EquipmentChangeList") &&
                        Current.targetButtonName.Equals("ListItemEquipment"))
                    {
                        // 全キャラデータ
                        CharaModel[] charas = null;
                        // Equipment change list: picks the first list item whose equipment is not
                        // already worn by any character in the menu's BODY or HEAD slot. Other
                        // slot types exclude nothing. The name compare here is case-sensitive.
                        Singleton<LocalCacheManager>.I.UserChara.get(models =>
                        {
                            charas = models.charas.ToArray();
                        });

                        if (charas != null)
                        {
                            // メニュー
                            Menu_EquipmentChangeList menu = GUIManager.GetMenu<Menu_EquipmentChangeList>(false);

                            // タップした装備の種類（部位）
                            EQUIPMENT_TYPE eType = menu.EquipmentType;

                            foreach (Transform tr in ts)
                            {
                                if (!tr.name.Replace("(Clone)", string.Empty).Equals(Current.targetButtonName)) { continue; }

                                // タップした装備
                                ListItemEquipment item = tr.GetComponent<ListItemEquipment>();

                                if (item == null || item.equipment == null) { continue; }

                                // 対象外の装備
                                foreach (CharaModel c in charas)
                                {
                                    // 同種類かチェック
                                    if (eType == EQUIPMENT_TYPE.BODY)
                                    {
                                        if (c.body.equipmentId == item.equipment.equipmentId)
                                        {
                                            // item set to null marks this candidate as already
                                            // equipped, so the loop moves to the next list entry.
                                            item = null;
                                            break;
                                        }
                                    }
                                    else if (eType == EQUIPMENT_TYPE.HEAD)
                                    {
                                        if (c.head.equipmentId == item.equipment.equipmentId)
                                        {
                                            item = null;
                                            break;
                                        }
                                    }
                                }

                                // チェック
                                if (item == null) { continue; }

                                // 無事あったらセット
                                sc = tr;
                                break;
                            }
                        }
                    }
                    // 錬金だったら勝手にキャラを装備させる
                    else if (m_CurrentController.GetType().ToString().Equals("Menu_GouseiList") &&
                        Current.targetButtonName.Equals("ListItemEquipment"))
                    {
                        // 全キャラデータ
                        CharaModel[] charas = null;
                        Singleton<LocalCacheManager>.I.UserChara.get(models =>
                        {
                            charas = models.charas.ToArray();
                        });

                        // Synthesis list: leaders are tried in order, and the first weapon item
                        // equipped by a leader is picked.
                        for (int i = 0; charas != null && i < charas.Length; i++)
                        {
                            if (sc != null) { break; }
                            // Non-leaders are skipped; once a match is found, the outer loop stops
                            // at the top.
                            if (!charas[i].leader) { continue; }
                            foreach (Transform tr in ts)
                            {
                                if (!tr.name.Equals(Current.targetButtonName)) { continue; }
                                ListItemEquipment item = tr.GetComponent<ListItemEquipment>();
                                if (item == null) { continue; }
                                if (item.equipment.equipCharaId != charas[i].charaId) { continue; }
                                if (item.equipment.position != (int)EQUIPMENT_TYPE.WEAPON) { continue; }
                                sc = tr;
                                break;
                            }
                        }
                    }
                    // 錬金だったら勝手にキャラを装備させる
                    else if (m_CurrentController.GetType().ToString().Equals("Menu_GouseiMain") &&
                        Current.targetButtonName.Equals("ListItemEquipment"))
                    {
                        // Synthesis main: picks the first weapon item equipped by the first
                        // character in the cache.
                        foreach (Transform tr in ts)
                        {
                            if (!tr.name.Equals(Current.targetButtonName)) { continue; }

                            // 全キャラデータ
                            CharaModel[] charas = null;
                            Singleton<LocalCacheManager>.I.UserChara.get(models =>
                            {
                                charas = models.charas.ToArray();
                            });

                            ListItemEquipment item = tr.GetComponent<ListItemEquipment>();
                            if (item == null) { continue; }
                            // Reading charas[0] needs a non-null, non-empty cache.
                            if (item.equipment.equipCharaId != charas[0].charaId) { continue; }
                            if (item.equipment.position != (int)EQUIPMENT_TYPE.WEAPON) { continue; }
                            sc = tr;
                            break;
                        }
                    }
                    else if (m_CurrentController.GetType().ToString().Equals("Menu_GouseiMain") &&
                        Current.targetButtonName.Equals("ListItem"))
                    {
                        // Synthesis main with ListItem targets: picks the first entry whose item
                        // id equals 5.
                        foreach (Transform tr in ts)
                        {
                            if (!tr.name.Equals(Current.targetButtonName)) { continue; }
                            ListItemEquipment item = tr.GetComponent<ListItemEquipment>();
                            if (item == null) { continue; }
                            if (item.item.id != 5) { continue; }
                            sc = tr;
                            break;
                        }
                    }

                    // A special-case pick replaces the generic match. Without one, the loop falls
                    // through to the matched transform below.
                    if (sc != null)
                    {
                        target = sc;
                        tor = target.GetComponent<TutorialObjectRectangle>();
                        s = target.GetComponent<exSprite>();
                        sb = target.GetComponent<exSpriteBorder>();
                        box = target.GetComponent<BoxCollider>();

                        break;
                    }
                }

                // Generic case: the transform whose name matched becomes the target.
                target = t;
                tor = target.GetComponent<TutorialObjectRectangle>();
                s = target.GetComponent<exSprite>();
                sb = target.GetComponent<exSpriteBorder>();
                box = target.GetComponent<BoxCollider>();

                break;
            }
        }

        // 対象がなければ矢印もフレームも出さない
        bool isArrow = Current.isArrow;
        bool isFrame = Current.isFrame;
        // With no target found, the arrow and frame stay hidden whatever the step's flags say.
        if (target == null)
        {
            isArrow = false;
            isFrame = false;
        }

        //----------------------------------------
        // 矢印
        //----------------------------------------
        if (isArrow)
        {
            // Starts on the target's world position; the handlers then apply an anchor-based
            // offset for each orientation.
            Transform aro = m_Arrow.transform;
            aro.position = target.position;

            Vector2 ofs = Vector2.zero;

            //----------------------------
            // ポートレート設定
            ofs = Vector2.zero;
            {
                // The edge offset from GetOffsetPos plus the step's arrow offset. The depth is
                // -500 plus offset z, so a z of 10 gives -490.
                ofs += GetOffsetPos(Current.anchorPortrait, s, sb, box);

                ofs.x += Current.offsetPortraitArrow.x;
                ofs.y += Current.offsetPortraitArrow.y;

                m_Poh.portraitPosition = ofs;
                m_Poh.PortraitZ = -500f + Current.offsetPortraitArrow.z;
            }

            // ランドスケープ設定
            ofs = Vector2.zero;

            {
                ofs += GetOffsetPos(Current.anchorLandscape, s, sb, box);

                ofs.x += Current.offsetLandscapeArrow.x;
                ofs.y += Current.offsetLandscapeArrow.y;

                m_Poh.landscapePosition = ofs;
                m_Poh.LandscapeZ = -500f + Current.offsetLandscapeArrow.z;
            }

            // Root and ParentHandler tie the arrow's handler to the target, so it follows the
            // target when repositioned.
            m_Poh.Root = target;
            m_Poh.ParentHandler = target.GetComponent<PositionOrientationHandler>();

            // Points the arrow toward the anchored edge for portrait and landscape separately.
            m_Roh.portraitRotation = GetRotate(Current.anchorPortrait);
            m_Roh.landscapeRotation = GetRotate(Current.anchorLandscape);

            // 矢印のデフォルトレイヤーマスク
            m_Arrow.SetLayer(LayerMaskDef.GUIOverClip);

            // With local scale reset to one, the arrow takes the target's scale from its parent.
            aro.transform.parent = target;
            aro.transform.localScale = Vector3.one;
            m_Poh.Reposition();
            m_Roh.Reposition();

            // っていうか一瞬遅らせて再度更新させる
            StartCoroutine(OHReset(.3f));
            // Repositions again at 0.3 s and 1 s, so layout that settles after this frame is still
            // picked up.
            StartCoroutine(OHReset(1f));
        }

        //----------------------------------------
        // フレーム
        //----------------------------------------
        if (isFrame)
        {
            Vector2 size = Vector2.zero;  // 全体の大きさ
            Vector2 scale = Vector2.zero;
            // Without a TutorialObjectRectangle, the frame sits 5 units toward -z from the
            // target's origin.
            Vector3 ofsPos = Vector3.back * 5f;

            exPlane.Anchor anchor = exPlane.Anchor.MidCenter;

            // Size sources in priority order: explicit rectangle, sprite, border sprite, then
            // collider.
            if (tor != null)
            {
                size.x = tor.size.x;
                size.y = tor.size.y;
                ofsPos = tor.Offset;
                scale = Vector2.one;
                anchor = exPlane.Anchor.MidCenter;
            }
            else if (s != null)
            {
                // The sprite size is scaled: a width of 100 at scale 0.5 gives 50.
                size.x = s.width * s.scale.x;
                size.y = s.height * s.scale.y;
                scale = s.scale;
                anchor = s.anchor;
            }
            else if (sb != null)
            {
                // The border size includes the left, right, top and bottom border thickness.
                size.x = sb.width + sb.guiBorder.border.left + sb.guiBorder.border.right;
                size.y = sb.height + sb.guiBorder.border.top + sb.guiBorder.border.bottom;
                scale = sb.scale;
                anchor = sb.anchor;
            }
            else if (box != null)
            {
                size.x = box.size.x;
                size.y = box.size.y;
                scale = Vector2.one;
                anchor = exPlane.Anchor.MidCenter;
            }

            Transform frm = m_Frame.transform;
            // The frame becomes a child of the target so that it moves and hides with it.
            frm.parent = target;
            frm.localPosition = ofsPos;
            frm.localScale = Vector3.one;

            // Rectangle and collider sizes are used as they are; sprite and border sizes are
            // multiplied by their rates.
            if (tor != null)
            {
                m_FrameSprite.width = size.x;
                m_FrameSprite.height = size.y;
            }
            else if (s != null)
            {
                m_FrameSprite.width = size.x * m_FrameScaleRateForSprite;
                m_FrameSprite.height = size.y * m_FrameScaleRateForSprite;
            }
            else if (sb != null)
            {
                m_FrameSprite.width = size.x * m_FrameScaleRateForBorder;
                m_FrameSprite.height = size.y * m_FrameScaleRateForBorder;
            }
            else if (box != null)
            {
                m_FrameSprite.width = box.size.x;
                m_FrameSprite.height = box.size.y;
            }

            // Commit applies the new width, height and scale to the border sprite.
            m_FrameSprite.scale = scale;
            m_FrameSprite.Commit();

            //----------------------------
            // オフセット値を生成
            Vector2 ofs = Vector2.zero;
            {
                // Shifts the frame from the target's anchor to its center. With width 60 and a
                // left anchor, x grows by 30; a top anchor lowers y by half the height.
                switch (anchor)
                {
                    case exPlane.Anchor.TopLeft:
                    case exPlane.Anchor.MidLeft:
                    case exPlane.Anchor.BotLeft:
                        ofs.x += size.x / 2;
                        break;
                    case exPlane.Anchor.TopCenter:
                    case exPlane.Anchor.MidCenter:
                    case exPlane.Anchor.BotCenter:
                        ofs.x += 0;
                        break;
                    case exPlane.Anchor.TopRight:
                    case exPlane.Anchor.MidRight:
                    case exPlane.Anchor.BotRight:
                        ofs.x -= size.x / 2;
                        break;
                }

                switch (anchor)
                {
                    case exPlane.Anchor.TopLeft:
                    case exPlane.Anchor.TopCenter:
                    case exPlane.Anchor.TopRight:
                        ofs.y -= size.y / 2;
                        break;
                    case exPlane.Anchor.MidLeft:
                    case exPlane.Anchor.MidCenter:
                    case exPlane.Anchor.MidRight:
                        ofs.y += 0;
                        break;
                    case exPlane.Anchor.BotLeft:
                    case exPlane.Anchor.BotCenter:
                    case exPlane.Anchor.BotRight:
                        ofs.y += size.y / 2;
                        break;
                }

                // The shift is added in world space, after the local position was set.
                frm.position += new Vector3(ofs.x, ofs.y, 0f);

                // The frame takes the target's layer.
                m_Frame.SetLayer(target.gameObject.layer);
            }
        }

        //----------------------------------------
        // アクティブ化
        //----------------------------------------
        {
            // Activation comes last so the objects appear only after they have been placed.
            if (m_Arrow != null)
            {
                m_Arrow.SetActive(isArrow);
            }

            if (m_Frame != null)
            {
                m_Frame.SetActive(isFrame);
            }
        }

        return true;
    }

    /// <summary>
    /// チュートリアルオブジェクトを非表示
    /// </summary>
    public void CloseTutObjects()
    {
        // Null checks let this run before anything is loaded. The dialog goes back to its defaults
        // at depth 0.
        if (DialogPoh != null)
        {
            DialogPoh.portraitPosition = DefOfsPortraitTalk;
            DialogPoh.landscapePosition = DefOfsLandscapeTalk;
            DialogPoh.PortraitZ = 0f;
            DialogPoh.LandscapeZ = 0f;
        }

        if (m_Arrow != null)
        {
            m_Arrow.transform.parent = transform;
            m_Arrow.SetActive(false);
        }

        if (m_Frame != null)
        {
            m_Frame.transform.parent = transform;
            m_Frame.SetActive(false);
        }
    }

    /// <summary>
    /// 指定秒間遅らせて表示する
    /// </summary>
    public IEnumerator SetActiveTutObjects(bool arrow, bool frame, float delay)
    {
        // Applies both flags after the delay; it needs both objects to exist.
        yield return new WaitForSeconds(delay);

        m_Arrow.SetActive(arrow);
        m_Frame.SetActive(frame);
    }

    // OrientationHandlerリセット
    public IEnumerator OHReset(float delay)
    {
        // Runs Reposition again on the arrow handlers after the delay.
        yield return new WaitForSeconds(delay);

        if (m_Poh != null)
        {
            m_Poh.Reposition();
        }

        if (m_Roh != null)
        {
            m_Roh.Reposition();
        }
    }

    /// <summary>
    /// Exposes the inspector flag only; this class applies no logic to it.
    /// </summary>
    public bool IsHideButton
    {
        get { return m_IsHideButton; }
    }

    /// <summary>
    /// The setter lets the dialog and level checks hide a step without moving m_TutStep.
    /// </summary>
    public UITutorialParam Current
    {
        set
        {
            m_CurrentParam = value;
        }
        get
        {
            return m_CurrentParam;
        }
    }

    public int TutStep
    {
        get
        {
            return m_TutStep;
        }
    }

    /// <summary>
    /// 実装時はアクセスしてこないと思うが念のため
    /// </summary>
    public Menu_TalkOutGame CacheTalk
    {
        // Looks up the talk dialog on first access and caches it.
        get
        {
            if (m_CacheTalk == null)
            {
                m_CacheTalk = GUIManager.GetMenu<Menu_TalkOutGame>(false);
            }
            return m_CacheTalk;
        }
    }
    /// <summary>
    /// Returns only the cached dialog without a lookup, so it can be null.
    /// </summary>
    public Menu_TalkOutGame IsCacheTalk
    {
        get
        {
            return m_CacheTalk;
        }
    }

    /// <summary>
    /// GetComponentInChildren skips inactive objects by default. So the dialog is switched on
    /// briefly and then back to its previous state.
    /// </summary>
    public PositionOrientationHandler DialogPoh
    {
        get
        {
            // 安全策
            if (m_CacheTalk == null) { return null; }

            if (m_DialogPoh == null)
            {
                bool active = m_CacheTalk.gameObject.activeInHierarchy;
                m_CacheTalk.gameObject.SetActive(true);

                m_DialogPoh = m_CacheTalk.GetComponentInChildren<PositionOrientationHandler>();

                m_CacheTalk.gameObject.SetActive(active);
            }

            return m_DialogPoh;
        }
    }

    public GameObject Arrow
    {
        get
        {
            return m_Arrow;
        }
    }

    /// <summary>
    /// Offset from the target's anchor point to the middle of the edge the arrow points at. A
    /// MidCenter sprite measuring 100x40 with TopTo gives (0,20); a TopLeft one with BottomTo gives
    /// (50,-40).
    /// </summary>
    private Vector2 GetOffsetPos(ARROW_ANCHOR paramAncor, exSprite sprite, exSpriteBorder border, BoxCollider boxCollider)
    {
        Vector2 pos = Vector2.zero;

        Vector2 scale = Vector2.zero;
        float xx = 0f;
        float zz = 0f;
        exPlane.Anchor anckor = exPlane.Anchor.MidCenter;

        if (sprite != null)
        {
            anckor = sprite.anchor;
            scale.x = sprite.scale.x;
            scale.y = sprite.scale.y;
            xx = sprite.width * scale.x;
            zz = sprite.height * scale.y;
        }
        else if (border != null)
        {
            anckor = border.anchor;
            scale.x = border.scale.x;
            scale.y = border.scale.y;
            xx = border.width * scale.x;
            zz = border.height * scale.y;
        }
        else if (boxCollider != null)
        {
            xx = boxCollider.size.x;
            zz = boxCollider.size.y;
            // The collider size is used unscaled with a centered anchor. With no size source, the
            // offset stays zero.
            scale = Vector2.one * 1.5f;
            anckor = exPlane.Anchor.MidCenter;
        }

        if (paramAncor == ARROW_ANCHOR.TopTo)
        {
            switch (anckor)
            {
                case exPlane.Anchor.TopLeft:
                case exPlane.Anchor.MidLeft:
                case exPlane.Anchor.BotLeft:
                    pos.x += xx / 2;
                    break;
                case exPlane.Anchor.TopCenter:
                case exPlane.Anchor.MidCenter:
                case exPlane.Anchor.BotCenter:
                    pos.x += 0;
                    break;
                case exPlane.Anchor.TopRight:
                case exPlane.Anchor.MidRight:
                case exPlane.Anchor.BotRight:
                    pos.x -= xx / 2;
                    break;
            }

            switch (anckor)
            {
                case exPlane.Anchor.TopLeft:
                case exPlane.Anchor.TopCenter:
                case exPlane.Anchor.TopRight:
                    pos.y += 0;
                    break;
                case exPlane.Anchor.MidLeft:
                case exPlane.Anchor.MidCenter:
                case exPlane.Anchor.MidRight:
                    pos.y += zz / 2;
                    break;
                case exPlane.Anchor.BotLeft:
                case exPlane.Anchor.BotCenter:
                case exPlane.Anchor.BotRight:
                    pos.y += zz;
                    break;
            }
        }
        else if (paramAncor == ARROW_ANCHOR.RightTo)
        {
            switch (anckor)
            {
                case exPlane.Anchor.TopLeft:
                case exPlane.Anchor.MidLeft:
                case exPlane.Anchor.BotLeft:
                    pos.x += xx;
                    break;
                case exPlane.Anchor.TopCenter:
                case exPlane.Anchor.MidCenter:
                case exPlane.Anchor.BotCenter:
                    pos.x += xx / 2;
                    break;
                case exPlane.Anchor.TopRight:
                case exPlane.Anchor.MidRight:
                case exPlane.Anchor.BotRight:
                    pos.x += 0;
                    break;
            }

            switch (anckor)
            {
                case exPlane.Anchor.TopLeft:
                case exPlane.Anchor.TopCenter:
                case exPlane.Anchor.TopRight:
                    pos.y -= zz / 2;
                    break;
                case exPlane.Anchor.MidLeft:
                case exPlane.Anchor.MidCenter:
                case exPlane.Anchor.MidRight:
                    pos.y += 0;
                    break;
                case exPlane.Anchor.BotLeft:
                case exPlane.Anchor.BotCenter:
                case exPlane.Anchor.BotRight:
                    pos.y += zz / 2;
                    break;
            }
        }
        else if (paramAncor == ARROW_ANCHOR.BottomTo)
        {
            switch (anckor)
            {
                case exPlane.Anchor.TopLeft:
                case exPlane.Anchor.MidLeft:
                case exPlane.Anchor.BotLeft:
                    pos.x += xx / 2;
                    break;
                case exPlane.Anchor.TopCenter:
                case exPlane.Anchor.MidCenter:
                case exPlane.Anchor.BotCenter:
                    pos.x += 0;
                    break;
                case exPlane.Anchor.TopRight:
                case exPlane.Anchor.MidRight:
                case exPlane.Anchor.BotRight:
                    pos.x -= xx / 2;
                    break;
            }

            switch (anckor)
            {
                case exPlane.Anchor.TopLeft:
                case exPlane.Anchor.TopCenter:
                case exPlane.Anchor.TopRight:
                    pos.y -= zz;
                    break;
                case exPlane.Anchor.MidLeft:
                case exPlane.Anchor.MidCenter:
                case exPlane.Anchor.MidRight:
                    pos.y -= zz / 2;
                    break;
                case exPlane.Anchor.BotLeft:
                case exPlane.Anchor.BotCenter:
                case exPlane.Anchor.BotRight:
                    pos.y += 0;
                    break;
            }
        }
        else if (paramAncor == ARROW_ANCHOR.LeftTo)
        {
            switch (anckor)
            {
                case exPlane.Anchor.TopLeft:
                case exPlane.Anchor.MidLeft:
                case exPlane.Anchor.BotLeft:
                    pos.x += 0;
                    break;
                case exPlane.Anchor.TopCenter:
                case exPlane.Anchor.MidCenter:
                case exPlane.Anchor.BotCenter:
                    pos.x -= xx / 2;
                    break;
                case exPlane.Anchor.TopRight:
                case exPlane.Anchor.MidRight:
                case exPlane.Anchor.BotRight:
                    pos.x -= xx;
                    break;
            }

            switch (anckor)
            {
                case exPlane.Anchor.TopLeft:
                case exPlane.Anchor.TopCenter:
                case exPlane.Anchor.TopRight:
                    pos.y -= zz / 2;
                    break;
                case exPlane.Anchor.MidLeft:
                case exPlane.Anchor.MidCenter:
                case exPlane.Anchor.MidRight:
                    pos.y += 0;
                    break;
                case exPlane.Anchor.BotLeft:
                case exPlane.Anchor.BotCenter:
                case exPlane.Anchor.BotRight:
                    pos.y += zz / 2;
                    break;
            }
        }

        return pos;
    }

    /// <summary>
    /// Turns the arrow about z by a fixed angle per direction; an unlisted value gets no rotation.
    /// </summary>
    private Quaternion GetRotate(ARROW_ANCHOR paramAncor)
    {
        if (paramAncor == ARROW_ANCHOR.TopTo)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }
        else if (paramAncor == ARROW_ANCHOR.RightTo)
        {
            return Quaternion.Euler(0f, 0f, 270f);
        }
        else if (paramAncor == ARROW_ANCHOR.BottomTo)
        {
            return Quaternion.Euler(0f, 0f, 180f);
        }
        else if (paramAncor == ARROW_ANCHOR.LeftTo)
        {
            return Quaternion.Euler(0f, 0f, 90f);
        }
        else
        {
            return Quaternion.identity;
        }
    }
}
