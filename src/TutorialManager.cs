/*
 * Runs a queue of battle tutorial steps. Steps come from a resource index (the opening set or the
 * beginner quest set), from the quest help built by SetHelp, or from battle tutorial models
 * matched to the current phase and show point. Battle code polls IsAvailable with its state. When
 * that returns true, StartTutorial suspends the battle, stores the state to resume, and
 * DisposeCurrentQueue presents the head step as in-game help, a bundled animation, or talk with
 * arrows, input blockers and attack or sling logic. Each completion path ends in
 * OnTutorialSucceeded, which cleans up, dequeues the step, clears IsRunning and restores the
 * stored state. Read marks for help are kept in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TutorialManager : Singleton<TutorialManager>
{
    public const int FIRST_BATTLE_TURN_NUM = 6;

    const string ATTACK_SUCCESS_KEY = "TUTORIAL_01_ATTACK_SUCCESS";
    const string ATTACK_FAILED_KEY = "TUTORIAL_01_ATTACK_FAILED";
    const string SKILL_SUCCESS_KEY = "TUTORIAL_02_SLING_SUCCESS";
    const string SKILL_ANNIHILATION_KEY = "TUTORIAL_01_FINISH";

    // クエストリターンで使用するヘルプのパス.
    public const string QuestHelpImg_Recovery       = "battle_help_00_00";   // 回復
    public const string QuestHelpImg_Skill          = "battle_help_01_00";   // スキル
    public const string QuestHelpImg_Combo          = "battle_help_02_00";   // コンボ
    public const string QuestHelpImg_BackAttack     = "battle_help_03_00";   // 背後
    public const string QuestHelpImg_Change         = "battle_help_04_00";   // ｷｬﾗ枠変更

    [SerializeField]
    bool ignoreTutorial;//trueなら何が起こってもチュートリアルは出ない

    /// <summary>
    /// Filled by Register from TutorialObject instances. Because Add is used, registering a second
    /// object for a type already present throws.
    /// </summary>
    Dictionary<TutorialObjectTypes, GameObject> tutorialObjects = new Dictionary<TutorialObjectTypes, GameObject>();
    /// <summary>
    /// The head is the step being shown or waited for. It leaves the queue only on success, or when
    /// ReduceQueue skips it; a retry keeps it.
    /// </summary>
    Queue<TutorialParam> tutorialParams = new Queue<TutorialParam>();
    /// <summary>
    /// Set true whenever steps are loaded or enqueued, and set false once the queue empties after a
    /// success or a reduction. While it is true, SetOpTutorialParam and SetTutorialParams return
    /// without replacing the queue.
    /// </summary>
    public bool TutorialEnabled { get; private set; }
    /// <summary>
    /// True from StartTutorial, or from an immediate show in EnqueueEnabledTargetPointTutorials,
    /// until OnTutorialSucceeded. IsAvailable refuses while it is set.
    /// </summary>
    public bool IsRunning { get; private set; }
    /// <summary>
    /// The setter swaps the whole queue without touching TutorialEnabled or IsRunning.
    /// </summary>
    public Queue<TutorialParam> TutorialParams
    {
        get { return tutorialParams; }
        set { tutorialParams = value; }
    }

    /// <summary>
    /// Saved by StartTutorial, restored by ResumeBattleState and passed again by RetryCurrentQueue.
    /// </summary>
    BATTLE_STATE resumeState;
    /// <summary>
    /// Cached in Start. IsAvailable, ReduceQueue, StartTutorial and ResumeBattleState read it, so
    /// they depend on Start having run first.
    /// </summary>
    BattleManager battleManager;
    Menu_TalkInGame talkMenu;

    [SerializeField]
    TutorialParam[] ForInspector;//なぜかTutorialParam[] ForInspector = tutorialParams.ToArray(); とやるとForInspectorがnullであると言われる

    // チュートリアルパラム.
    List<BattleTutorialModel> battleTutorials;

    protected override void Initialize()
    {
    }

    void Start()
    {
        // Both references are looked up once, so the menu and the battle manager must exist before
        // this component's Start runs.
        talkMenu = GUIManager.GetMenu<Menu_TalkInGame>();
        battleManager = Singleton<BattleManager>.I;
    }

    /// <summary>
    /// Returns the head step, or null when the queue is empty. Every read also copies the whole
    /// queue into ForInspector, which allocates a new array each time.
    /// </summary>
    public TutorialParam CurrentQueue
    {
        get
        {
            ForInspector = tutorialParams.ToArray();//サンプルは全TutorialParamでありここは独自…。
            return tutorialParams.FirstOrDefault();
        }
    }

    public void SetOpTutorialParam()
    {
        if(TutorialEnabled)
        {
            return;
        }

        // The index is loaded even when this is not the first battle; in that case it goes unused.
        TutorialParamIndex index = Resources.Load("Data/TutorialParam/TutorialParamIndex") as TutorialParamIndex;
        //オープニング
        if (DataTransferManager.I.IsFirstBattle)
        {
            Debug.Log("******************** Start Tutorial Opening ********************");
            TutorialEnabled = true;
            tutorialParams = new Queue<TutorialParam>(index.TutorialOpParams.ToArray());
        }
    }

    /// <summary>
    /// Empties the queue first, then loads the beginner set only outside the first battle and only
    /// when the flag lacks the QUEST bit. If the QUEST bit is set, the queue is left empty and
    /// TutorialEnabled stays false.
    /// </summary>
    public void SetTutorialParams(uint tutorialFlag)
    {
        if (TutorialEnabled)
        {
            return;
        }

        BattleManager battleManager = Singleton<BattleManager>.I;

        tutorialParams.Clear();

        TutorialParamIndex index = Resources.Load("Data/TutorialParam/TutorialParamIndex") as TutorialParamIndex;

        // The raw value is cast to the flags enum. The test below passes when the QUEST bits are
        // not all present in tutorialFlag.
        TUTORIAL_FLAG flag = (TUTORIAL_FLAG)tutorialFlag;

        //ビギナーズ
        if (!DataTransferManager.I.IsFirstBattle && (flag & TUTORIAL_FLAG.QUEST) != TUTORIAL_FLAG.QUEST)
        {
            Debug.Log("******************** Start Tutorial Quest1 ********************");
            TutorialEnabled = true;
            tutorialParams = new Queue<TutorialParam>(index.TutorialQuest2Params.ToArray());
        }
    }

    /// <summary>
    /// 全況－００２　通常攻撃チュートリアル→ベントレーのすばやさでHOPPY２回行動
    /// </summary>
    public void ResetCharacterATB()
    {
        Debug.LogWarning("******************** Reset All Characters Speed ********************");

        // Every character with an Id other than 0 has its speed counter reset, while the character
        // with Id 0 has its counter's Priority set to 100 instead.
        var characters = StageObjectManager.I.Characters;

        foreach (var character in characters)
        {
            var id = character.Id;

            if (id != 0)
            {
                // さあ頑張って、今のうちに。
                var counter = character.SpeedCounter;
                counter.Reset();
            }
            else
            {
                // すばやいアイツは動けないんだー
                var counter = character.SpeedCounter;
                counter.Priority = 100;
            }
        }
    }

    /// <summary>
    /// Checks run in a fixed order: the ignore flag, the enabled flag, the running flag, an empty
    /// queue, then the queue is advanced past stale steps before phase and state are matched. A
    /// true result means StartTutorial can present the head step.
    /// </summary>
    public bool IsAvailable(BATTLE_STATE state)
    {
        if(ignoreTutorial)
        {
            Debug.Log("Ignore Tutorial");
            return false;
        }

        if (!TutorialEnabled)
        { 
            Debug.Log("Tutorial is Disable");
            return false;
        }

        if (IsRunning)
        {
            Debug.Log("TutorialManager is Running");
            return false;
        }

        // CurrentQueue is also null when the head element itself is null.
        if (!tutorialParams.Any() || CurrentQueue == null)
        {
            Debug.Log("TutorialParams is Empty");
            return false;
        }

        //存在しない戦闘PhaseIDと無効なキャラIDの場合があるので、処理しても大丈夫なキューまで進めておく
        ReduceQueue();

        // ReduceQueue may have emptied the queue and cleared TutorialEnabled, so the head is
        // checked again.
        if (!tutorialParams.Any() || CurrentQueue == null)
        {
            Debug.Log("TutorialParams is Empty");
            return false;
        }

        // A negative targetPhaseID matches any phase. For example, a step with targetPhaseID 2
        // passes only while CurrentPhaseId is 2.
        if(CurrentQueue.targetPhaseID >= 0)
        {
            if(battleManager.CurrentPhaseId != CurrentQueue.targetPhaseID)
            {
                Debug.Log("Does not match PhaseID");
                return false;
            }
        }

        // The state is compared by its enum name, so BATTLE_STATE.TURN_MAIN matches a step whose
        // targetBattleState is "TURN_MAIN".
        if (state.ToString() != CurrentQueue.targetBattleState)
        {
            Debug.Log("Does not match TargetState\n BattleManager:" + state + " TargetState:" + CurrentQueue.targetBattleState);
            return false;
        }

        return true;
    }

    //処理できるキューまで進める。
    void ReduceQueue()
    {
        // Example: queued phases 1, 2, 3 with CurrentPhaseId 2 drop the first step and stop at the
        // step for phase 2. If every step is dropped, the break below ends the loop on a null
        // head.
        if (CurrentQueue.targetPhaseID >= 0)
        {
            // Drops steps whose phase has already passed; a later step with a negative phase stops
            // the loop.
            while (CurrentQueue.targetPhaseID >= 0 && battleManager.CurrentPhaseId > CurrentQueue.targetPhaseID)
            {
                tutorialParams.Dequeue();
                if (CurrentQueue == null) break;//必要かどうか意識する
            }
        }

        // Clearing the flag here means later IsAvailable calls stop at the enabled check until new
        // steps are enqueued.
        if (!tutorialParams.Any())
        {
            TutorialEnabled = false;
        }
    }

    /// <summary>
    /// Marks the manager running, suspends the battle, then presents the current head. The step
    /// stays queued until it succeeds, so IsAvailable keeps rejecting until then.
    /// </summary>
    public void StartTutorial(BATTLE_STATE resumeState)
    {
        IsRunning = true;

        //再開する値
        this.resumeState = resumeState;
        // Suspension happens before the step is applied. ApplyAttackTutorial then switches the
        // battle to TURN_MAIN itself, so that step's success does not schedule a resume, because
        // the state is no longer SUSPEND.
        battleManager.State.Change(BATTLE_STATE.SUSPEND);

        DisposeCurrentQueue();
    }

    public void Register(TutorialObjectTypes type, GameObject obj)
    {
        tutorialObjects.Add(type, obj);
    }

    /// <summary>
    /// The order matters. Clean runs while the finished step is still the head, and Clean's
    /// StopAllCoroutines runs before the resume coroutine starts, so the resume is not cancelled.
    /// Only after the dequeue does the next step become current.
    /// </summary>
    void OnTutorialSucceeded()
    {
        Debug.Log("Tutorial Succeeded!");
        if (CurrentQueue.autoCloseTalk)
        {
            talkMenu.Close("None");
        }

        Clean(CurrentQueue);

        tutorialParams.Dequeue();

        IsRunning = false;

        if (Singleton<BattleManager>.I.State.CurrentStateNo == BATTLE_STATE.SUSPEND)
        {
            StartCoroutine(ResumeBattleState());
        }

        if (!tutorialParams.Any())
        {
            TutorialEnabled = false;
        }
    }

    /// <summary>
    /// Cleans up the current step and presents the same head again with the saved resume state,
    /// without dequeuing it.
    /// </summary>
    void RetryCurrentQueue()
    {
        Debug.Log("Tutorial Failed!!");
        if (CurrentQueue.autoCloseTalk)
        {
            talkMenu.Close("None");
        }

        Clean(CurrentQueue);

        StartTutorial(resumeState);
    }

    IEnumerator ResumeBattleState()
    {
        // The state change is deferred to the end of the frame, after the success handling above
        // has finished.
        yield return new WaitForEndOfFrame();
        battleManager.ChangeState(resumeState);
    }

    /// <summary>
    /// Presents the head step. Input lock follows needLockDrag first. In-game help takes precedence
    /// over a bundle path, and either one returns early, so arrows, blockers, attack or sling logic
    /// and skill point gifts apply only to talk steps.
    /// </summary>
    void DisposeCurrentQueue()
    {
        TutorialParam param = CurrentQueue;
        if (param.needLockDrag)
        {
            Singleton<InputManager>.I.InputLock.Lock(this);
        }
        else
        {
            Singleton<InputManager>.I.InputLock.Unlock(this);
        }

        if (param.useHelpInGame)
        {
            ApplyHelp(param);
            return;
        }

        if (!string.IsNullOrEmpty(param.bundlePath))
        {
            ApplyBundle(param);
            return;
        }

        // Localised keys win over raw texts when both are filled.
        if (param.talkKeyStrings.Any())
        {
            ApplyTalk(ToListStringsFromKeys(param.talkKeyStrings));
        }
        else if (param.talkTextsStr.Any())
        {
            ApplyTalk(param.talkTextsStr);
        }

        if (param.activeObject != TutorialObjectTypes.None)
        {
            // The kind of target is chosen by the enum name. A name containing "Sprite" gets only
            // an arrow; a name containing "Button" gets a blocker, plus an arrow when
            // instructButton is set.
            if (param.activeObject.ToString().Contains("Sprite"))
            {
                StartCoroutine(ApplyInstructionArrow(param.activeObject));
            }
            else if(param.activeObject.ToString().Contains("Button"))
            {
                StartCoroutine(ApplyInputBlocker(param.activeObject));
                if(param.instructButton)//四角表示と矢印表示両方を表示させる
                StartCoroutine(ApplyInstructionArrow(param.activeObject));
            }
        }
        else
        {
            // With no target object, the blocker goes on the talk menu itself; Clean destroys it
            // again.
            if (talkMenu.GetComponent<ButtonInputBlocker>() == null)
            {
                talkMenu.gameObject.AddComponent<ButtonInputBlocker>();
            }
        }

        // The sling step is checked before the attack step, so a step flagged for both gets only
        // the sling logic.
        if (param.instructSkillPull)
        {
            ApplySlingSkillTutorial(param);
        }
        else if (param.instructAttackMove)
        {
            ApplyAttackTutorial(param);
        }

        // Zero or negative amounts are not given.
        if (param.giftSkillPoints > 0)
        {
            ApplyGiftSkillPoints(param.giftSkillPoints);
        }
    }

    /// <summary>
    /// Opens the talk menu and applies the step's orientation and messages. Forwarding the talk
    /// completes the step only for plain talk and for sprite-arrow steps. Otherwise completion
    /// comes from a button blocker or from the attack or sling logic.
    /// </summary>
    void ApplyTalk(List<string> messages)
    {
        talkMenu.Open("None");

        if (CurrentQueue != null)
        {
            SetTalkMenuType(CurrentQueue.talkMenuType);
            
            talkMenu.SetMessages(messages);
            talkMenu.Talk();
        }
        else
        {
            SetTalkMenuType(TwoTypePositionOrientationHandler.Type.Main);
            talkMenu.OnForward = () =>
            {
                talkMenu.Close("None");
            };
        }

        // A plain talk step has no target object and no attack, sling or button instruction; for
        // it, advancing the talk is the success.
        if (CurrentQueue.activeObject == TutorialObjectTypes.None && !CurrentQueue.instructAttackMove && !CurrentQueue.instructSkillPull && !CurrentQueue.instructButton)
        {
            talkMenu.OnForward = () =>
            {
                //チュートリアル成功とボタンはおしてるから
                OnTutorialSucceeded();
            };
        }
        else
        {
            if(CurrentQueue.activeObject != TutorialObjectTypes.None && CurrentQueue.activeObject.ToString().Contains("Sprite"))
            { 
                talkMenu.OnForward = () =>
                {
                    OnTutorialSucceeded();//矢印だけならチュートリアルは成功してることにする
                };
            }
        }
    }

    /// <summary>
    /// Polls every frame, with no time limit, until the target type is registered. It then attaches
    /// one blocker whose OnForward reports success.
    /// </summary>
    IEnumerator ApplyInputBlocker(TutorialObjectTypes type)
    {
        while (!tutorialObjects.ContainsKey(type))
        {
            yield return null;
        }

        var target = tutorialObjects[type];

        if (!target.GetComponent<ButtonInputBlocker>())
        {
            target.AddComponent<ButtonInputBlocker>();
        }

        target.GetComponent<ButtonInputBlocker>().OnForward = () =>
        {
            OnTutorialSucceeded();
        };

        // The lock is applied again here because Clean from an earlier step, or the unlock in
        // DisposeCurrentQueue, may have run in between.
        if (CurrentQueue.needLockDrag)
        {
            Singleton<InputManager>.I.InputLock.Lock(this);
        }
    }

    /// <summary>
    /// Waits for the target to register, summing frame time up to about 5 seconds; at 60 fps that
    /// is roughly 300 frames. If the target never appears, no arrow is shown and nothing else
    /// reacts.
    /// </summary>
    IEnumerator ApplyInstructionArrow(TutorialObjectTypes type)
    {
        float timeOut = 5f;
        float progress = 0f;

        while (!tutorialObjects.ContainsKey(type))
        {
            progress += Time.deltaTime;
            yield return null;
            if (progress > timeOut) break;
        }

        if (tutorialObjects.ContainsKey(type))
        {
            var target = tutorialObjects[type];
            var sprite = target.GetComponent<exSprite>();
            var tutORObj = target.GetComponent<TutorialObject>();

            if(!target.GetComponent<InstructionArrow>())
            {
                target.AddComponent<InstructionArrow>();
            }
            // The component is added at most once and is then initialised with the object's sprite
            // and the arrow type from its TutorialObject.
            target.GetComponent<InstructionArrow>().Initialize(sprite,tutORObj.arrowType);
        }
    }

    /// <summary>
    /// Attaches attack logic to the active player, with the step's direction and power. OnFailed is
    /// left empty, so only a success advances the queue. The battle is then switched to TURN_MAIN
    /// so the player can act.
    /// </summary>
    void ApplyAttackTutorial(TutorialParam param)
    {
        CharacterBase player = Singleton<BattleManager>.I.GetActivePlayer();
        Logic_Player_AttackTutorial attackTutorial = player.gameObject.AddComponent<Logic_Player_AttackTutorial>();
        attackTutorial.AttackDirection = param.attackDirection;
        attackTutorial.Power = param.attackPower;
        attackTutorial.OnSuccess = () =>
        {
            OnTutorialSucceeded();
        };
        attackTutorial.OnFailed = () =>
        {
        };

        Singleton<BattleManager>.I.ChangeState(BATTLE_STATE.TURN_MAIN);
    }

    /// <summary>
    /// Both outcomes of the sling logic count as success, so this step always advances once the
    /// logic reports back. The battle state is not changed here.
    /// </summary>
    void ApplySlingSkillTutorial(TutorialParam param)
    {
        CharacterBase player = Singleton<BattleManager>.I.GetActivePlayer();
        Logic_Player_SlingSkillTutorial slintTutorial = player.gameObject.AddComponent<Logic_Player_SlingSkillTutorial>();
        slintTutorial.AttackDirection = param.slingCamDirection;
        slintTutorial.Power = param.slingPullPower;
        slintTutorial.OnSuccess = () =>
        {
            OnTutorialSucceeded();
        };
        slintTutorial.OnFailed = () =>
        {
            OnTutorialSucceeded();
        };
    }

    void ApplyGiftSkillPoints(int sp)
    {
        // Only players that StageObjectUtils.Alive returns receive the points.
        foreach (Player player in StageObjectUtils.Alive(StageObjectManager.I.Players))
        {
            player.Status.AddSkillPoint(sp);
        }
    }

    /// <summary>
    /// Undoes everything the step may have added: it stops this manager's coroutines (pending arrow
    /// and blocker waits), strips the components from every registered object, removes attack and
    /// sling logic from all characters, and removes the talk menu blocker. Input is unlocked unless
    /// the step asks to stay locked.
    /// </summary>
    void Clean(TutorialParam param)
    {
        StopAllCoroutines();

        //ボタンに矢印Componentあるかどうか確認
        foreach(var go in tutorialObjects.Values)
        {
            // Objects registered through TutorialObject carry that component, which is where the
            // removal is implemented.
            go.GetComponent<TutorialObject>().RemoveTutorialComponents();
        }


        foreach (var player in StageObjectManager.I.Characters)
        {
            if (player.GetComponent<Logic_Player_AttackTutorial>())
            {
                UnityEngine.Object.Destroy(player.GetComponent<Logic_Player_AttackTutorial>());
            }
        }

        foreach (var player in StageObjectManager.I.Characters)
        {
            if (player.GetComponent<Logic_Player_SlingSkillTutorial>())
            {
                UnityEngine.Object.Destroy(player.GetComponent<Logic_Player_SlingSkillTutorial>());
            }
        }

        if (talkMenu.gameObject.GetComponent<ButtonInputBlocker>())
        {
            UnityEngine.Object.Destroy(talkMenu.gameObject.GetComponent<ButtonInputBlocker>());
        }

        if(param.inputLockState != TUTORIAL_PARAM_LOCK_STATE.KEEP_LOCKED)
        Singleton<InputManager>.I.InputLock.Unlock(this);
    }

    /// <summary>
    /// Resolves each key in order through GameString.GetStringInGame, giving one message per key.
    /// </summary>
    List<string> ToListStringsFromKeys(List<string> keys)
    {
        List<string> messages = new List<string>();

        foreach (var key in keys)
        {
            messages.Add(GameString.GetStringInGame(key));
        }

        return messages;
    }

    // トークメニューの向きを手動更新.
    void SetTalkMenuType(TwoTypePositionOrientationHandler.Type type)
    {
        TwoTypePositionOrientationHandler handler = talkMenu.GetComponentInChildren<TwoTypePositionOrientationHandler>();
        // Setting the type alone is not enough. Reapplying the current orientation mode makes the
        // menu take the new layout.
        handler.currentType = type;

        OrientationManager.OrientationChange( Singleton<OrientationManager>.I.CurrentMode );
    }

    // 設定クエストヘルプほんへ化.
    public void SetHelp(int questId)
    {
        string HelpFile = string.Empty;

        switch (questId)
        {
            // 回復.
            case 0:
                HelpFile = QuestHelpImg_Recovery;
                break;
            // スキル.
            case 1:
                HelpFile = QuestHelpImg_Skill;
                break;
            // コンボ.
            case 2:
                HelpFile = QuestHelpImg_Combo;
                break;
            // 背後.
            case 3:
                HelpFile = QuestHelpImg_BackAttack;
                break;
            // ｷｬﾗ枠変更.
            case 4:
                HelpFile = QuestHelpImg_Change;
                break;
            default:
                return;
        }

        // ヘルプを表示したことがあるかのチェック.
        if (PlayerPrefs.HasKey(HelpFile)) return;

        // ヘルプクエストかどうか.
        if (questId == 0)
        {
            //回復クエストのヘルプのみimgPathが「battle_help_00_00」であり、exPhaseが0でキャラIDも0であるから.
            tutorialParams.Clear();

            var param = new TutorialParam();
            // Quest 0 targets the current player and phase during TURN_MAIN, while the other
            // quests target phase 0 during TURN_SETUP.
            param.targetCharaID = Singleton<BattleManager>.I.ActivePlayerId;
            param.targetPhaseID = Singleton<BattleManager>.I.CurrentPhaseId;
            param.autoCloseTalk = true;
            param.needLockCamera = true;
            param.inputLockState = TUTORIAL_PARAM_LOCK_STATE.LOCKED;
            param.targetBattleState = "TURN_MAIN";
            param.useHelpInGame = true;
            param.helpId = 0;
            param.helpKey = HelpFile;

            tutorialParams.Enqueue(param);
            TutorialEnabled = true;
        }
        else
        {
            tutorialParams.Clear();

            var param = new TutorialParam();
            param.targetCharaID = 0;
            param.targetPhaseID = 0;
            param.autoCloseTalk = true;
            param.needLockCamera = true;
            param.inputLockState = TUTORIAL_PARAM_LOCK_STATE.LOCKED;
            param.targetBattleState = "TURN_SETUP";
            param.useHelpInGame = true;
            param.helpId = questId;
            param.helpKey = HelpFile;

            tutorialParams.Enqueue(param);
            TutorialEnabled = true;
        }
    }

    /// <summary>
    /// Opens the help menu, using the battle tutorial model when there is one and otherwise helpId
    /// with the "help/" path. Forwarding the menu closes it, hides the battle help display and
    /// completes the step.
    /// </summary>
    void ApplyHelp(TutorialParam param)
    {
        string path = "help/" + param.helpKey;
        // ほんへ依存会話.
        var menu_help = GUIManager.GetMenu<Menu_HelpInGame>();
        menu_help.OnForward = () =>
        {
            menu_help.Close("None");
            Singleton<GUIManager>.I.DispBattleHelp(false, UICharaFace.FACE_TYPE.BORIS_NORMAL, -1, string.Empty);
            OnCompleteTutorial(param);
        };

        if(param.battleTutorial != null)
        {
            menu_help.Open(UICharaFace.FACE_TYPE.BORIS_NORMAL, param.battleTutorial);
        }
        else
        {
            menu_help.Open(UICharaFace.FACE_TYPE.BORIS_NORMAL, param.helpId, path);
        }
    }

    /// <summary>
    /// Requests a single bundle. If it yields a GameObject, shaders are replaced and an instance is
    /// created. An instance with a UIAnimationBase plays first; every other outcome, including a
    /// null holder, completes the step at once, so a missing asset does not stall the queue.
    /// </summary>
    void ApplyBundle(TutorialParam _param)
    {
        ResourceManager manager = Singleton<ResourceManager>.I;
        List<LoadCommand> commands = new List<LoadCommand>();

        commands.Add(new LoadCommand
        (
            _param.bundlePath,
            delegate(ResourceHolder holder)
            {
                GameObject asset = null;
                if (holder != null)
                {
                    asset = holder.Resource as GameObject;
                }

                if (asset)
                {
                    ShaderReplacer.Apply(asset);

                    GameObject go = Instantiate(asset) as GameObject;
                    UIAnimationBase animation = go.GetComponent<UIAnimationBase>();
                    if (animation != null)
                    {
                        StartCoroutine(PlayAssetBundle(animation, () =>
                        {
                            OnCompleteTutorial(_param);
                        }));

                        return;
                    }
                }

                OnCompleteTutorial(_param);
            },

            _param.bundleVer
        ));

        manager.Load(commands);
    }

    /// <summary>
    /// Waits for Play, then waits one after another for each animation registered through
    /// UIAnimationEventRegisterer on the receivers. After that it destroys the instance and calls
    /// onComplete. The LINQ query is evaluated lazily, so the receivers are read only after Play
    /// finishes.
    /// </summary>
    IEnumerator PlayAssetBundle(UIAnimationBase animation, Action onComplete = null)
    {
        yield return animation.Play();

        var recievers = animation.GetComponentsInChildren<AnimationEventReceiver>();

        var waits = recievers.SelectMany(r => r.GetRegisteredEvents())
                             .Where(e => e is UIAnimationEventRegisterer)
                             .Cast<UIAnimationEventRegisterer>()
                             .Select(u => u.GetAnimation().WaitToFinish());

        foreach (var wait in waits)
        {
            yield return wait;
        }

        GameObject.Destroy(animation.gameObject);

        if (onComplete != null)
        {
            onComplete();
        }
    }

    void OnCompleteTutorial(TutorialParam param)
    {
        // Success runs first, so the step is already dequeued when the read mark is written; param
        // still refers to it.
        OnTutorialSucceeded();

        // 戦闘ﾍﾙﾌﾟの既読処理.
        if (param.battleTutorial != null)
        {
            // 1度のみ.
            if (param.battleTutorial.IsOnlyOnce())
            {
                param.battleTutorial.Save();
            }
            else
            {
                // 繰り返し.
                string val = PlayerPrefs.GetString(param.helpKey, string.Empty);
                if (string.IsNullOrEmpty(val))
                    val = this.GetBattleHelpSaveValue(param.battleTutorial).ToString();
                else
                    val += "," + this.GetBattleHelpSaveValue(param.battleTutorial).ToString();

                PlayerPrefs.SetString(param.helpKey, val);
            }
        }
        else
        {
            // 設定基づくﾍﾙﾌﾟの既読処理(ｸｴｽﾄﾍﾙﾌﾟなど).
            PlayerPrefs.SetString(param.helpKey, string.Empty);
        }

    }

    /// <summary>
    /// Does nothing until SetBattleTutorials has run. Each unread model that matches the point,
    /// phase number and extra phase level is enqueued. The first one marked to show immediately,
    /// while nothing is running, is presented directly without suspending the battle or storing a
    /// resume state. Later matches then wait, because IsRunning is set.
    /// </summary>
    public void EnqueueEnabledTargetPointTutorials(int curPhaseNo, int extraPhaseLevel, BattleTutorialPoint point)
    {
        if (this.battleTutorials == null) return;

        // 現在のﾊﾟｰﾄと親密度からﾁｭｰﾄﾘｱﾙを調べる
        var tutorials = this.battleTutorials.Where(x => x.tutorialShowPoint == point && x.phaseNo == curPhaseNo && x.exPhaseLevel == extraPhaseLevel).ToArray();

        foreach (var tutorial in tutorials)
        {
            // 既読ならば表示しない.
            if (this.IsSaved(tutorial)) continue;

            var param = this.CreateTutorialParamFromBattleTutorial(tutorial);
            this.tutorialParams.Enqueue(param);
            this.TutorialEnabled = true;

            if (tutorial.ShowImmedietely() && !this.IsRunning)
            {
                this.IsRunning = true;
                // DisposeCurrentQueue shows the head, which may be a step queued earlier rather
                // than the one just added.
                this.DisposeCurrentQueue();
            }
        }
    }

    /// <summary>
    /// Once-only tutorials ask the model. Repeating ones look for their id in the shared comma
    /// list; for example, "12,15" with id 15 returns true.
    /// </summary>
    private bool IsSaved(BattleTutorialModel tutorial)
    {
        // 1度のみ既読確認.
        if (tutorial.IsOnlyOnce())
        {
            return tutorial.IsSaved();
        }

        // 繰り返し専用既読確認.
        var val = PlayerPrefs.GetString(GetBattleHelpSaveKey(), string.Empty);
        if (string.IsNullOrEmpty(val))
            return false;

        // ","区切りで入ってるのでsplitして一致をチェック.
        int tutorialVal = this.GetBattleHelpSaveValue(tutorial);
        return val.Split(",".ToArray()).Select(x => int.Parse(x)).Any(x => x == tutorialVal);
    }

    /// <summary>
    /// FirstTurnSetup targets phase 0 at TURN_SETUP. PlayerTurn and NPCTurn target the current
    /// player and phase at TURN_MAIN. Other points leave those fields at their defaults. A
    /// non-empty event path turns off in-game help, because DisposeCurrentQueue checks help before
    /// the bundle.
    /// </summary>
    private TutorialParam CreateTutorialParamFromBattleTutorial(BattleTutorialModel tutorial)
    {
        var param = ScriptableObject.CreateInstance<TutorialParam>();

        switch (tutorial.tutorialShowPoint)
        {
            case BattleTutorialPoint.FirstTurnSetup:
                param.targetCharaID = 0;
                param.targetPhaseID = 0;
                param.targetBattleState = "TURN_SETUP";
                break;
            case BattleTutorialPoint.PlayerTurn:
            case BattleTutorialPoint.NPCTurn:
                param.targetCharaID = Singleton<BattleManager>.I.ActivePlayerId;
                param.targetPhaseID = Singleton<BattleManager>.I.CurrentPhaseId;
                param.targetBattleState = "TURN_MAIN";
                break;
        }

        param.autoCloseTalk = true;
        param.needLockCamera = true;
        param.inputLockState = TUTORIAL_PARAM_LOCK_STATE.LOCKED;
        param.useHelpInGame = true;
        param.helpId = int.MaxValue;
        // Every step built here shares one read key. ApplyHelp opens these steps through
        // battleTutorial, so it does not use helpId.
        param.helpKey = GetBattleHelpSaveKey();

        param.bundlePath = tutorial.evPath;
        param.bundleVer = tutorial.evVersion;

        if (!string.IsNullOrEmpty(param.bundlePath))
        {
            param.useHelpInGame = false;
        }

        param.battleTutorial = tutorial;

        return param;
    }

    /// <summary>
    /// The same key is used by IsSaved, CreateTutorialParamFromBattleTutorial and
    /// ClearBattleTutorialLocalSave.
    /// </summary>
    static string GetBattleHelpSaveKey()
    { 
        return "ssbbthk";
    }

    private int GetBattleHelpSaveValue(BattleTutorialModel tutorial)
    {
        return tutorial.id;
    }

    public void SetBattleTutorials(List<BattleTutorialModel> tutorials)
    {
        this.battleTutorials = tutorials;

        // The image paths of all models are flattened into one list and requested ahead of use.
        var imgPaths = tutorials.SelectMany(x => x.imgPath);
        // ﾌｫﾙﾀﾞｰを事前にDLしておく.
        if(imgPaths != null)
        {
            this.TryPrepareTextures(imgPaths.ToArray());
        }
    }

    private void TryPrepareTextures(string[] paths)
    {
        foreach (var image in paths)
        {
            // Each image is requested under "help/", and the texture handed to the callback is
            // destroyed right away rather than kept.
            var url = "help/" +image;
            Singleton<HTTPRequest2>.I.LoadImage(url,
                (texture, image_path) =>
                {
                    UnityEngine.Object.Destroy(texture);
                }
            );
        }
    }

    // バトル関連は自分でクリアして.
    public static void ClearBattleTutorialLocalSave()
    {
        var key = GetBattleHelpSaveKey();
        if(PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.DeleteKey(key);
        }
    }
}
