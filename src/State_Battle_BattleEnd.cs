/*
 * Runs the end-of-battle state. On entry it hides the in-battle UI and then takes one of three
 * paths: a win path, a defeat path, or an immediate fade-out for the first battle. The win path
 * asks the server for the quest result and shows the result menu. The defeat path plays tutorials
 * and a defeat logo, then offers continue, purchase or retire dialogs; in co-op it also syncs the
 * host's decision to the guest under a host-side countdown. A successful continue spends gold and
 * revives the party. Every other route requests the result, fades to black, cleans the battle
 * scene and loads the next scene using fields that the server responses filled in.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Subclasses change the result URLs, button labels, continue dialog, revive rules and request
/// parameters through the virtual members below; everything else is shared.
/// </summary>
public class State_Battle_BattleEnd : State_Battle_Base {
    /// <summary>
    /// Only passed as a format argument to the continue body text; the gold actually checked in
    /// Continue comes from RECOVER_GOLD_NUM or a campaign cost.
    /// </summary>
    private const int NUM_OF_JUWEL_FOR_CONTINUE = 1;
    /// <summary>
    /// Seconds the host may spend deciding in co-op; the countdown coroutine ticks up to it and
    /// GetContinueTimeoutSecond subtracts the ticks already spent.
    /// </summary>
    private const float continuation_timeout = 60f;
    /// <summary>
    /// When true, ExitScene reloads the Battle scene, CleanBattleScene keeps loaded resources, and
    /// battle BGM is restarted.
    /// </summary>
    protected bool isContinuous = false;
    /// <summary>
    /// Set to true by every error branch of the result and continue responses and to false on
    /// success; ExitScene and GetSceneSetting then send the player to the opening panel.
    /// </summary>
    private bool needMoveToOpening = false;
    /// <summary>
    /// Whole seconds elapsed in the host countdown; it is reset to 0 each time
    /// CheckHostContinueTimeForMulti starts.
    /// </summary>
    private int continuation_host_wait_count;
    private GameObject clearAnim;
    private GameObject defeatAnim;
    /// <summary>
    /// Story number from a win result; GetSceneSetting routes to the TALK panel when it is
    /// non-zero.
    /// </summary>
    private int m_TalkEventNo;
    private int m_TalkEventAssetBundleVersion = 1;
    protected MyModel friendModel = null;
    protected QuestResultModel m_QuestResult;
    /// <summary>
    /// Generated lazily and reused across retries of the continue request, so a retried request
    /// carries the same token; it is cleared only when the server reports SUCCESS.
    /// </summary>
    private string m_ContinueRequestToken = string.Empty;
    private Menu_MultiContinueDialog m_ConfirmDialog;
    /// <summary>
    /// Makes sure the host countdown starts once per entry, even though ShowMyContinueDialog is
    /// reopened after purchases, cancelled retires and errors.
    /// </summary>
    private bool m_HostCountdownStarted = false;
    public State_Battle_BattleEnd() {}
    /// <summary>
    /// Per-entry fields are reset first because the same state object can be entered again in a
    /// later battle.
    /// </summary>
    public override void OnEnter() {
        friendModel = null;
        m_TalkEventNo = 0;
        m_QuestResult = null;
        m_HostCountdownStarted = false;
        GUIManager.GetMenu<Menu_FaceInGame>(false).Close();
        GUIManager.GetMenu<Menu_InfoDialog>(false).Close();
        AllSlingUI.I.UpperUI.gameObject.SetActive(false);
        AllSlingUI.I.LowerUI.gameObject.SetActive(false);
        Menu_TalkInGame talk = GUIManager.GetMenu<Menu_TalkInGame>(false);
        if(GUIManager.GetMenu<Menu_EmoteSelect>(false).CurrentState == EX2D_GUIController.State.Opened){
            GUIManager.GetMenu<Menu_EmoteSelect>(false).Hide();
        }
        if(talk.GetState() == EX2D_GUIController.State.Opened) {
            talk.Close();
        }
        // Only alive player-type friends have their combo UI hidden.
        foreach(CharacterBase friend in Singleton<BattleManager>.I.GetCharacters(GetCharactersPlayerType.Player, GetCharactersTeamType.Friend, GetCharactersLifeState.Alive)) {
            friend.UI.ComboUI.Hide();
        }
        // The first battle skips the result request entirely; with dontShowTips true the fade goes
        // straight to cleanup, and GetSceneSetting later sends the player to TALK with story 0.
        if (Singleton<DataTransferManager>.I.IsFirstBattle) {
            Singleton<Sounds>.I.FadeOutBGM(0.5f, null, true);
            FadeOut(true);
            return;
        }
        // m_IsCleared picks the win or defeat sequence; it is read again later for the result
        // parameter, tips caption and logo choice.
        if(Singleton<SceneManager>.I.m_IsCleared) {
            if(Singleton<CoopManager>.I.IsCoop) {
                Singleton<CoopManager>.I.Change(COOP_STATE.NONE);
            }
            Menu_ActionDialog dialog = GUIManager.GetMenu<Menu_ActionDialog>(false);
            // An action dialog that is still opening or open is closed so it does not sit over the
            // result menu.
            if(dialog.CurrentState == EX2D_GUIController.State.Opening || dialog.CurrentState == EX2D_GUIController.State.Opened) {
                dialog.Close();
            }
            StartCoroutine(Win());
        } else {
            StartCoroutine(Defeat());
        }
    }
    /// <summary>
    /// Plays a failed-protect tutorial for ProtectNPC quests, or a defeat tutorial in solo battles
    /// that are not the first battle, and waits until TutorialManager stops running before the
    /// defeat flow; co-op battles of other quest types skip straight to it.
    /// </summary>
    IEnumerator Defeat() {
        if (Owner.victoryOrDefeatCondition.type == QuestType.ProtectNPC) {
            Singleton<TutorialManager>.I.EnqueueEnabledTargetPointTutorials(Singleton<BattleManager>.I.CurrentPhaseId, Singleton<BattleManager>.I.CurrentPhaseData.ExtraCount, BattleTutorialPoint.FailedProtectNPC);
            while(Singleton<TutorialManager>.I.IsRunning){
                yield return null;
            }
        } else if(!Singleton<DataTransferManager>.I.CoopMode && !Singleton<DataTransferManager>.I.IsFirstBattle) {
            Singleton<TutorialManager>.I.EnqueueEnabledTargetPointTutorials(Singleton<BattleManager>.I.CurrentPhaseId, Singleton<BattleManager>.I.CurrentPhaseData.ExtraCount, BattleTutorialPoint.DefeatBattle);
            while(Singleton<TutorialManager>.I.IsRunning){
                yield return null;
            }
        }
        DefeatAnimation();
    }
    /// <summary>
    /// Chooses the defeat route. If continuing is disabled, the logo plays and then the player
    /// retires. In co-op, a real defeat gives the host the continue dialog while the guest waits
    /// for it, and any other failure retires. In solo, a defeat goes through Lose to the continue
    /// dialog, and any other failure retires.
    /// </summary>
    private void DefeatAnimation() {
        if(Singleton<BattleManager>.I.BattleData.disabledContinue){
            StartCoroutine("LoseForDiabledContinue");
            return;
        }
        if(Singleton<CoopManager>.I.IsCoop) {
            if(Owner.victoryOrDefeatCondition.isDefeat) {
                if(Singleton<CoopManager>.I.IsHost()) {
                    ShowMyContinueDialog();
                } else {
                    WaitHostContinue();
                }
            } else {
                StartCoroutine(Retire());
            }
        } else {
            if(Owner.victoryOrDefeatCondition.isDefeat) {
                StartCoroutine(Lose());
            } else {
                StartCoroutine(Retire());
            }
        }
    }
    /// <summary>
    /// Shares one continue decision between peers. With isMyContinue true this side decides and
    /// sends its choice; with false it waits for the peer's packet. The waiting guest drops to
    /// COOP_STATE.NONE meanwhile and returns to BATTLE only if the host continued. On the host the
    /// countdown coroutine is stopped, so the sync itself receives only the seconds left over.
    /// </summary>
    private void SyncContinue(bool isMyContinue, bool isContinued = false) {
        if(!isMyContinue){
            Singleton<CoopManager>.I.Change(COOP_STATE.NONE);
        }
        if(Singleton<CoopManager>.I.IsHost()){
            StopCoroutine("CheckHostContinueTimeForMulti");
        }
        // sync answer result
        bool IsContinuedSuccess = false;
        bool IsDisconnected = false;
        SyncPoint<Coop_Model_Continue> syncPoint = new SyncPoint<Coop_Model_Continue>(false);
        // The first lambda records this side's decision and builds the outgoing packet, the second
        // takes the decision from a received packet, the third acts on the outcome, and the last
        // flags a dropped link.
        syncPoint.Start(
            () => {
                IsContinuedSuccess = isContinued;
                return CreateContinuePacket(isContinued);
            },
            curried_packet => {
                IsContinuedSuccess = curried_packet.isContinued;
            },
            () => {
                // If still connected, both sides either revive or retire together. If the link
                // dropped, the socket is closed and the game goes single mode. The deciding side
                // then applies its own choice, while the waiting side sees a timeout message and
                // then the solo continue dialog.
                ConfirmDialog.Close();
                if(!IsDisconnected) {
                    if(IsContinuedSuccess) {
                        if(!isMyContinue){
                            Singleton<CoopManager>.I.Change(COOP_STATE.BATTLE);
                        }
                        ContinueSuccessCallbackForMulti();
                    } else {
                        StartCoroutine(RetireForMulti());
                    }
                } else {
                    Singleton<ValnetixWebSocket>.I.Close();
                    Singleton<CoopManager>.I.ChangeSingleMode();
                    if(isMyContinue) {
                        if(IsContinuedSuccess){
                            ContinueSuccessCallbackForMulti();
                        } else {
                            StartCoroutine(RetireForMulti());
                        }
                    } else {
                        ShowDialog(() => {
                            OpenContinueDialog();
                        }, null, null, GameString.GetString(Message.Common_msg.COOP_CONTINUE_TIMEOUT));
                    }
                }
            },
            isMyContinue,
            GetContinueTimeoutSecond(),
            () => {
                IsDisconnected = true;
            }
        );
    }
    /// <summary>
    /// Continue時に60sまで待機したかどうか
    /// </summary>
    bool continuation_host_timeout{
        // True once the host countdown has reached continuation_timeout seconds.
        get{
            if(continuation_host_wait_count < continuation_timeout) return false;
            return true;
        }
    }

    /// <summary>
    /// Host countdown. It must be started by name because SyncContinue stops it by name, and
    /// Unity's StopCoroutine(string) only stops coroutines started that way. Each tick happens
    /// before a one-second wait, so the count runs 1 to 60. If the partner falls back to AI, the
    /// host gets the solo continue dialog at once. After 60 ticks the socket is closed, single mode
    /// is set, and a timeout message leads to the same dialog.
    /// </summary>
    private IEnumerator CheckHostContinueTimeForMulti() {
        continuation_host_wait_count = 0;
        while(continuation_host_wait_count < continuation_timeout){
            // カウントが現在秒数の60秒なので, ここで加算処理を入れないと0-59までのカウントになる
            continuation_host_wait_count++;
            // if websocket waiting NONE and IsAI == true => partner client is disconnected
            if(Singleton<CoopManager>.I.IsAI) {
                Debug.LogError("host continue partner disconnected websocket");
                OpenContinueDialog();
                yield break;
            }
            yield return new WaitForSeconds(1.0f);
        }
        Debug.LogError("elapse 60 second host continue timeout");
        Singleton<ValnetixWebSocket>.I.Close();
        Singleton<CoopManager>.I.ChangeSingleMode();
        ShowDialog(() => {
            OpenContinueDialog();
        }, null, null, GameString.GetString(Message.Common_msg.MULTI_CONTINUE_TIMEOUT_BODY));
        yield break;
    }
    /// <summary>
    /// Example: if the host answers after 25 ticks, the sync waits at most 60 - 25 = 35 seconds; a
    /// guest always waits the full 60.
    /// </summary>
    private float GetContinueTimeoutSecond(){
        if(Singleton<CoopManager>.I.IsHost()){
            return continuation_timeout - continuation_host_wait_count;
        }
        return continuation_timeout;
    }
    /// <summary>
    /// The guest only sees a waiting message here and never decides; its outcome comes from the
    /// host's packet through SyncContinue.
    /// </summary>
    private void WaitHostContinue() {
        ConfirmDialog.OnOpenWithAction(null, null, GameString.GetString(Message.Common_msg.COOP_CONTINUE_PARTNER_HEAD), GameString.GetString(Message.Common_msg.COOP_CONTINUE_PARTNER_BODY));
        SyncContinue(false);
    }
    private Coop_Model_Continue CreateContinuePacket(bool isContinued) {
        Coop_Model_Continue packet = new Coop_Model_Continue();
        packet.isContinued = isContinued;
        return packet;
    }
    /// <summary>
    /// Both continue dialogs go through this, so an override swaps the dialog used for solo and
    /// co-op alike.
    /// </summary>
    protected virtual IContinueRetireDialog GetContinueDialog()
    {
        return GUIManager.GetMenu<Menu_ContinueDialog>(false);
    }

    /// <summary>
    /// Host and co-op variant of the continue dialog. Its body text also shows the timeout seconds.
    /// Its continue button skips the cost check in Continue and requests a continue directly; in
    /// co-op, success is then synced to the guest as true. Its retire button requests the result
    /// and fades out.
    /// </summary>
    void ShowMyContinueDialog() {
        string possessMessage = "";
        if(Singleton<CoopManager>.I.IsCoop) {
            possessMessage = string.Format(GameString.GetString(Message.Common_msg.CONTINUE_MULTI_BODY), NUM_OF_JUWEL_FOR_CONTINUE,Owner.BattleData.PrevMyExt.myExt.gold,continuation_timeout);
            
        } else {
            possessMessage = string.Format(GameString.GetString(Message.Common_msg.CONTINUE_BODY), NUM_OF_JUWEL_FOR_CONTINUE, Owner.BattleData.PrevMyExt.myExt.gold);
        }
        

		IContinueRetireDialog continueDialog = GetContinueDialog();
        continueDialog.SetBattleInfo(Singleton<DataTransferManager>.I.BattleData);
        continueDialog.SetDelegates(() => {
            // The displayed gold is refreshed from the local cache first; if the cache has no
            // copy, the previous PrevMyExt value is kept.
            MyExtModel myExt = GetCurrentMyExtForContinue();
            if (myExt != null) {
                Owner.BattleData.PrevMyExt.myExt = myExt;
            }
            continueDialog.ClosePanel("None");
            RequestContinueModel(() => {
                if (Singleton<CoopManager>.I.IsCoop) {
                    SyncContinue(true, true);
                } else {
                    ContinueSuccessCallback();
                }
            });
        }, () => {
            continueDialog.ClosePanel("None");
            RequestResultModel((QuestResultModel resultModel) => {
                FadeOut();
            });
        });
        continueDialog.ConfirmText = GameString.GetString(Message.Common_msg.CONTINUE_CHECK);
        continueDialog.OpenPanel("None", true);
        if (Singleton<CoopManager>.I.IsCoop && !m_HostCountdownStarted){
            m_HostCountdownStarted = true;
            StartCoroutine("CheckHostContinueTimeForMulti");
        }
    }
    /// <summary>
    /// The forward button closes the continue dialog and syncs a retire; the back button returns to
    /// the continue dialog.
    /// </summary>
    void ShowMyConfirmRetireDialog() {
        ShowDialog(() => {
            var continueDialog = GetContinueDialog();
            continueDialog.ClosePanel("ScaleOut");
            SyncContinue(true);
        }, () => {
            ShowMyContinueDialog();
        }, null, GameString.GetString(Message.Common_msg.CONTINUE_CHECK));
    }
    /// <summary>
    /// Starts the result BGM and waits a frame. The victory voice plays only when the current
    /// character is a PLAYER. The result request then runs asynchronously; a non-null result stores
    /// the story for GetSceneSetting, clears any logo, opens the result menu with this class's
    /// button labels and handlers, and starts the result camera move.
    /// </summary>
    IEnumerator Win() {
        // Win
        Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Result_DL);
        yield return null;
        CharacterBase voice_chara = Owner.CurrentPlayer;
        if(voice_chara != null && voice_chara.PlayerType == PLAYER_TYPE.PLAYER) {
            ((Player)voice_chara).Sound.PlayVoice(Singleton<Sounds>.I.VoiceParameter.victory);
        }
        RequestResultModel((QuestResultModel resultModel) => {
            if(resultModel != null) {
                m_TalkEventNo = resultModel.story;
                m_TalkEventAssetBundleVersion = resultModel.storyAssetVersion;
                StopLogoAnimation();
                Menu_ResultInGame resultMenu = GUIManager.GetMenu<Menu_ResultInGame>(false);
                resultMenu.Open();
                resultMenu.Initialize(Owner.BattleData, resultModel, Singleton<DataTransferManager>.I.QuestInfo, ResultUIForwardButtonString, OnResultUIForwardButtonPressed, ResultUINoButtonString, OnResultUINoButtonPressed);
                Singleton<BattleManager>.I.EffectCamera.StartResultMove(Singleton<BattleManager>.I.CurrentCharacter.CacheTrans, true);
            }
        });
        BattleSEParameter se_param = Singleton<Sounds>.I.BattleSE;
        AudioClip clip = se_param.GetClip(Singleton<Sounds>.I.BattleSE.Battle_QuestVictory);
        // Holds the coroutine while the victory SE is playing and its playback time is under 5
        // seconds, whichever ends first.
        while(Singleton<Sounds>.I.isPlaying(clip) && (Singleton<Sounds>.I.GetTime(clip) < 5f)) {
            yield return null;
        }
    }
    /// <summary>
    /// Label of the result menu's forward button; subclasses override it.
    /// </summary>
    protected virtual string ResultUIForwardButtonString {
        get {
            return "OK";
        }
    }
    protected virtual string ResultUINoButtonString {
        get {
            return string.Empty;
        }
    }
    /// <summary>
    /// friendModel is set only when a successful result allowed following, so the follow offer
    /// comes before leaving; otherwise the scene fades out directly.
    /// </summary>
    protected virtual void OnResultUIForwardButtonPressed() {
        if(friendModel != null) {
            OpenFollowDialog();
        } else {
            FadeOut();
        }
    }

    protected virtual void OnResultUINoButtonPressed() {
        //引き継ぐのボタンが押された時の処理。
    }

    /// <summary>
    /// Solo defeat: waits for the defeat logo to finish, then opens the solo continue dialog.
    /// </summary>
    IEnumerator Lose() {
        PlayLogoAnimation();
        while(IsLogoPlaying()) {
            yield return null;
        }
        OpenContinueDialog();
    }
    /// <summary>
    /// Used when continuing is disabled: the defeat logo plays in full before the ordinary retire.
    /// </summary>
    IEnumerator LoseForDiabledContinue() {
        PlayLogoAnimation();
        while(IsLogoPlaying()) {
            yield return null;
        }
        StartCoroutine("Retire");
    }
    /// <summary>
    /// Shows the host dialog and also enters SyncContinue as the waiting side.
    /// </summary>
    IEnumerator LoseForMulti() {
        PlayLogoAnimation();
        while(IsLogoPlaying()) {
            yield return null;
        }
        ShowMyContinueDialog();
        SyncContinue(false);
    }
    /// <summary>
    /// Waits one frame, then requests the result; any logo still present is removed before fading
    /// out.
    /// </summary>
    IEnumerator Retire() {
        yield return null;
        
        RequestResultModel((QuestResultModel resultModel) => {
            StopLogoAnimation();
            FadeOut();
        });
    }
    /// <summary>
    /// After the logo, the socket is closed before the message, so the leave text chosen by host or
    /// guest role is shown offline; OK requests the result and fades out.
    /// </summary>
    IEnumerator RetireForMulti() {
        PlayLogoAnimation();
        while(IsLogoPlaying()){
            yield return null;
        }
        Singleton<ValnetixWebSocket>.I.Close();
        string body;
        if(Singleton<CoopManager>.I.IsHost()) {
            body = GameString.GetString(Message.Common_msg.COOP_LEAVE_BATTLE);
        } else {
            body = GameString.GetString(Message.Common_msg.COOP_LEAVE_BATTLE_GUEST);
        }
        ShowDialog(() => {
            RequestResultModel((QuestResultModel resultModel) => {
                StopLogoAnimation();
                FadeOut();
            });
        }, null, null, body);
    }
    /// <summary>
    /// Solo continue dialog. Its continue button goes through Continue, which checks the cost and
    /// may open the shop; retire requests the result and fades out.
    /// </summary>
    void OpenContinueDialog() {
        var continueDialog = GetContinueDialog();
        continueDialog.SetBattleInfo(Singleton<DataTransferManager>.I.BattleData);
        continueDialog.SetDelegates(() => {
            MyExtModel myExt = GetCurrentMyExtForContinue();
            if (myExt != null) {
                Owner.BattleData.PrevMyExt.myExt = myExt;
            }
            continueDialog.ClosePanel("None");
            Continue();
        }, () => {
            continueDialog.ClosePanel("None");
            RequestResultModel((QuestResultModel resultModel) => {
                FadeOut();
            });
        });
        continueDialog.ConfirmText = GameString.GetString(Message.Common_msg.CONTINUE_CHECK);
        continueDialog.OpenPanel("None", true);
    }

    /// <summary>
    /// Shop loop. After a purchase the cached gold is reloaded: any positive balance reopens the
    /// matching continue dialog, while zero opens this dialog again. Declining returns a co-op host
    /// to its continue dialog, and a solo player to a retire confirmation.
    /// </summary>
    void OpenPurchaseDialog(){
        Menu_ShopInGame shop = GUIManager.GetMenu<Menu_ShopInGame>(false);
        shop.onForward = (()=>{
            MyExtModel myExt = GetCurrentMyExtForContinue();
            if (myExt != null) {
                Owner.BattleData.PrevMyExt.myExt = myExt;
            }
            if(Owner.BattleData.PrevMyExt.myExt.gold > 0) {
                if(Singleton<CoopManager>.I.IsCoop) {
                    ShowMyContinueDialog();
                } else {
                    OpenContinueDialog();
                }
            } else {
                OpenPurchaseDialog();
            }
        });
        ShowDialog(() => {
            shop.OpenPanel("None", true);
        }, () => {
            if(Singleton<CoopManager>.I.IsCoop) {
                ShowMyContinueDialog();
            } else {
                OpenExitExeption();
            }
        }, null, string.Format(GameString.GetString(Message.Common_msg.CONTINUE_PURCHASE_BODY), 1, 0)
        );
    }
    /// <summary>
    /// Retire confirmation: forward requests the result and fades out; back returns to the continue
    /// dialog.
    /// </summary>
    void OpenExitExeption(){
        ShowDialog(()=>{
            RequestResultModel ((QuestResultModel resultModel) => {
                FadeOut();
            });
        },()=> {
            OpenContinueDialog();
        }, null, GameString.GetString(Message.Common_msg.CONTINUE_CHECK));
    }

    /// <summary>
    /// Reads friendModel.name, so callers open it only when friendModel is set.
    /// </summary>
    protected void OpenFollowDialog() {
        ShowDialog(() => {
            RequestFollowFriend();
        }, () => {
            FadeOut();
        }, null, string.Format(GameString.GetString(Message.Common_msg.FRIEND_FOLLOW_CONF), friendModel.name));
    }
    /// <summary>
    /// Second step after a failed request. Forward gives up by clearing the saved battle data and
    /// fading out without a result; back runs onBack, which the callers use to retry the request.
    /// </summary>
    void OpenLostResultExeptionDialog(System.Action onBack) {
       ShowDialog(() => {
            Owner.ClearBattleSaveData();
            FadeOut();
       }, onBack, null, GameString.GetString(Message.Common_msg.NETWORK_ERROR_IMAGE));
    }
    /// <summary>
    /// Cost is RECOVER_GOLD_NUM unless a continue campaign supplies its own. Example: with a
    /// campaign cost of 3 and 2 gold, the purchase dialog opens; with 3 gold, the continue request
    /// is sent.
    /// </summary>
    void Continue() {
        int continueCost = MyExtModel.RECOVER_GOLD_NUM;
        if(Singleton<DataTransferManager>.I.BattleData.continueCampaignInfo != null){
            continueCost = Singleton<DataTransferManager>.I.BattleData.continueCampaignInfo.cost;
        }
        if(Owner.BattleData.PrevMyExt.myExt.gold < continueCost) {
            OpenPurchaseDialog();
        } else {
            RequestContinueModel(() => {
                if(Singleton<CoopManager>.I.IsCoop) {
                    ContinueSuccessCallbackForMulti();
                } else {
                    ContinueSuccessCallback();
                }
            });
        }
    }
    /// <summary>
    /// Solo success path: revives the party, resumes the turn, and fades the current BGM back in
    /// over 0.3 seconds.
    /// </summary>
    void ContinueSuccessCallback() {
        ReviveMyCharacter();
        ProceedTurn();
        Singleton<Sounds>.I.FadeInBGM(Singleton<Sounds>.I.CurrentBGMId, 0.3f);
    }
    /// <summary>
    /// Co-op success path, reached directly or after SyncContinue agrees on a continue; its steps
    /// match the solo path.
    /// </summary>
    void ContinueSuccessCallbackForMulti() {
        ReviveMyCharacter();
        ProceedTurn();
        Singleton<Sounds>.I.FadeInBGM(Singleton<Sounds>.I.CurrentBGMId, 0.3f);
    }
    /// <summary>
    /// Restores the co-op lower UI hidden in OnEnter and releases the between-phases input lock.
    /// Finishing character 0's turn then moves the battle on.
    /// </summary>
    void ProceedTurn() {
        if(Singleton<CoopManager>.I.IsCoop) {
            AllSlingUI.I.LowerUI.gameObject.SetActive(true);
        }
        Singleton<InputManager>.I.InputLock.Unlock("LOCK_BETWEEN_PHASES");
        StageObjectManager.I.GetCharacter(0).Operator.ExecuteOperations(new FinishTurnOperation());     // 0 is my id because Equals(0)
    }
    /// <summary>
    /// Players shown on non-reserve status rings revive with true and other friendly players with
    /// false; friendly human NPCs revive too. The death list is then cleared and every living
    /// character's speed counter reset.
    /// </summary>
    protected virtual void ReviveMyCharacter(Player nextPlayer = null) {
        List<Player> players = GUIManager.GetMenu<Menu_FaceInGame>(false).CurrentNonReserveRings.Select((StatusRingController r) => { return r.Player; }).ToList();
        foreach(CharacterBase chara in StageObjectUtils.Friends(StageObjectManager.I.Characters)) {
            Player player = chara as Player;
            if(player != null) {
                if(players.Contains(player)) {
                    player.Status.Revive(true);
                } else {
                    player.Status.Revive(false);
                }
            } else {
                FriendlyHumanNPC npc = chara as FriendlyHumanNPC;
                if(npc != null) {
                    npc.Status.Revive();
                }
            }
        }
        Singleton<BattleManager>.I.CurrentDiePlayerList.Clear();
        Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Cure);
        foreach(CharacterBase chara in StageObjectUtils.Alive<CharacterBase>(StageObjectManager.I.Characters)) {
            chara.SpeedCounter.Reset();
        }
        foreach(Player player in StageObjectManager.I.NonReservePlayers) {
            // With no nextPlayer every non-reserve player goes to AlwaysTop. With nextPlayer set,
            // only that player stays AlwaysTop and the others go to AlwaysBottom.
            player.SpeedCounter.Priority = (nextPlayer != null && player != nextPlayer) ? Priority.AlwaysBottom : Priority.AlwaysTop;
        }
        // The face menu closed in OnEnter is reopened and redrawn with the revived state.
        GUIManager.GetMenu<Menu_FaceInGame>(false).Open();
        GUIManager.GetMenu<Menu_FaceInGame>(false).UpdateUI();

    }

    /// <summary>
    /// Disables the result menu so it takes no more presses during the fade. A
    /// beforeCleanBattleSceneDelegate receives the completion action and must invoke it, or cleanup
    /// and the scene load never happen.
    /// </summary>
    protected void FadeOut(bool dontShowTips = false, System.Action<System.Action> beforeCleanBattleSceneDelegate = null) {
        GUIManager.GetMenu<Menu_ResultInGame>(false).ControllerEnabled = false;
        StartCoroutine(FadeOutImpl(delegate() {
            if(beforeCleanBattleSceneDelegate != null) {
                beforeCleanBattleSceneDelegate(delegate() {
                    OnFadeOutComplete(dontShowTips);
                });
            } else {
                OnFadeOutComplete(dontShowTips);
            }
        }));
    }

    /// <summary>
    /// The cross-fade to black lasts 0.25 seconds, but completion waits a fixed 1 second after it
    /// starts.
    /// </summary>
    IEnumerator FadeOutImpl(System.Action onFadeOutComplete = null) {
        var bm = Singleton<BattleManager>.I;
        bm.DoCrossFadeCamera(bm.CurrentCamera, BattleManager.CAMERA.BLACK, 0.25f, 0.0f);
        yield return new WaitForSeconds(1.0f); // フェード演出が終わるまで待つ
        if(onFadeOutComplete != null) { onFadeOutComplete(); }
    }

    /// <summary>
    /// Tips are shown before cleanup, and cleanup runs before the scene load, so disposal happens
    /// while this scene is still loaded.
    /// </summary>
    void OnFadeOutComplete(bool dontShowTips) {
        if(!dontShowTips) {
            ShowLoadingTips();
        }
        CleanBattleScene();
        ExitScene();
    }

    /// <summary>
    /// Server-supplied tips win; otherwise a caption is picked by whether the quest was cleared.
    /// </summary>
    void ShowLoadingTips() {
        // m_QuestResult is set only by a result response and may still be null here.
        var tips = m_QuestResult != null ? m_QuestResult.tips : null;
        if(!string.IsNullOrEmpty(tips)) {
            Singleton<GUIManager>.I.DispLoadingTipsSpecificText(true, tips);
        } else {
            var tipsCaption = Singleton<SceneManager>.I.m_IsCleared ? "CLEAR_QUEST" : "FAIL_QUEST";
            Singleton<GUIManager>.I.DispLoadingTips(true, tipsCaption);
        }
    }

    /// <summary>
    /// needMoveToOpening takes priority over isContinuous. Its branch and the last branch make the
    /// same call, but GetSceneSetting builds a different setting for each.
    /// </summary>
    void ExitScene() {
        if(Singleton<CoopManager>.I.IsCoop) {
            Singleton<ValnetixWebSocket>.I.Close();
        }
        if(needMoveToOpening) {
            Singleton<SceneManager>.I.Load(SceneManager.Scene.UIScene, GetSceneSetting());
        } else if(isContinuous) {
            Singleton<SceneManager>.I.Load(SceneManager.Scene.Battle);
        } else {
            Singleton<SceneManager>.I.Load(SceneManager.Scene.UIScene, GetSceneSetting());
        }
    }

    /// <summary>
    /// Order matters. The first-battle flag is consumed here, so this branch runs once.
    /// needMoveToOpening then routes to the opening. Otherwise the default is QUEST, or HOME in
    /// co-op, with the reward and display panel read from m_QuestResult, which therefore must
    /// already hold a result.
    /// </summary>
    SceneSettingModel GetSceneSetting() {
        SceneSettingModel setting = new SceneSettingModel();
        if(Singleton<DataTransferManager>.I.IsFirstBattle) {
            Singleton<DataTransferManager>.I.IsFirstBattle = false;
            setting.NextPanel = SCENE_PANEL_NAME.TALK;
            setting.TalkNo = 0; // In the tutorial, TalkNo is zero, and this means "beginning of the story"
            return setting;
        } else if(needMoveToOpening) {
            setting.NextPanel = SCENE_PANEL_NAME.OPENING_WITH_FADEIN;
            return setting;
        } else {
            setting.NextPanel = SCENE_PANEL_NAME.QUEST;
            if(Singleton<DataTransferManager>.I.CoopMode) {
                setting.NextPanel = SCENE_PANEL_NAME.HOME;
            }
            if(m_QuestResult.rewardItemAttributes == null) {
                setting.Reward = null;
            } else {
                setting.Reward = new RewardModel(m_QuestResult.rewardItemType, m_QuestResult.rewardItemAttributes);
            }
            setting.PreviousQuest = Owner.BattleData.QuestName;
            // A story from the win result overrides the tutorial routing below.
            if(m_TalkEventNo != 0) {
                setting.NextPanel = SCENE_PANEL_NAME.TALK;
                setting.TalkNo = m_TalkEventNo;
                setting.TalkAssetBundleVersion = m_TalkEventAssetBundleVersion;
            } else if(Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.QUEST) && !Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.EQUIP)) {
                setting.NextPanel = SCENE_PANEL_NAME.HOME;
            } else if(Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.EQUIP) && !Singleton<LoginManager>.I.CheckTutorial(TUTORIAL_FLAG.GACHA)) {
                setting.NextPanel = SCENE_PANEL_NAME.HOME;
            }
            setting.DispPanel = (DISP_PANEL_TYPE)m_QuestResult.dispPanel;
            return setting;
        }
    }

    /// <summary>
    /// Builds and sends the result request. resultParam is "clear," or "fail," followed by the
    /// achievement string, then encrypted. turn is the remaining count, e.g. LimitTurn 30 minus
    /// CurrentTurnNo 12 gives 18. npc counts living FriendlyHuman characters, and enemy and gimmick
    /// are sent as JSON.
    /// </summary>
    void RequestResultModel(System.Action<QuestResultModel> success) {
        Singleton<GUIManager>.I.DispConnecting(true, false);

        int NPCCount = StageObjectUtils.Alive<CharacterBase>(Owner.StageObjectManager.Characters).Where(x => x.characterType == CharacterType.FriendlyHuman).Count();
        string clearStatus = Singleton<SceneManager>.I.m_IsCleared ? "clear" : "fail";
        string resultParam = clearStatus + "," + Owner.achievementParams.GetSendParamString();
        Dictionary<string, string> parameters = HTTP.MakePostParams2(new string[] {
            "resultParam", Singleton<HTTPRequest2>.I.encrypt(resultParam),
			"token", Owner.BattleData.BattleToken,
			"ai",!Singleton<CoopManager>.I.IsAI ? "0" : "1",
			"npc",NPCCount.ToString(),
			"turn",(Singleton<BattleManager>.I.LimitTurn - Singleton<BattleManager>.I.CurrentTurnNo).ToString(),
			"enemy", MiniJSON.Json.Serialize(Singleton<BattleManager>.I.LinkSkillEnemy),
            "gimmick", MiniJSON.Json.Serialize(Singleton<BattleManager>.I.DestroyedGimmicks)});
        // Packet inspection is added only with a live partner; tid goes on every multi request,
        // while solo requests carry the two selected character ids instead.
        if(IsMulti() && !Singleton<CoopManager>.I.IsAI) {
            parameters.Add("packets",Singleton<ValnetixWebSocket>.I.GeneratePacketInspection());
        }

        if (IsMulti())
        {
            parameters.Add("tid", Native.GetUUID());
        }

        if (!IsMulti())
        {
            parameters.Add("cIndex", Singleton<UserSettings>.I.FirstCharacterId.ToString() + "," + Singleton<UserSettings>.I.SecondCharacterId.ToString());
        }

        if(!string.IsNullOrEmpty(Owner.BattleData.EventToken)) {
            parameters.Add("eventToken", Owner.BattleData.EventToken);
        }

        // Saved battle data is cleared before the request is sent and before subclasses add their
        // parameters.
        Owner.ClearBattleSaveData();
        AddParameterForResultRequest(parameters);
        
        // success is called only on ErrorCode.SUCCESS. Every other code stores the result, sets
        // needMoveToOpening and shows a retry dialog; the back button offers the give-up dialog.
        Singleton<HTTPRequest2>.I.RequestAPI<QuestResultModel>(RequestUrlForResult, parameters, 
            new APISuccess<QuestResultModel>(delegate(QuestResultModel result) {
                Singleton<GUIManager>.I.DispConnecting(false, false);
                m_QuestResult = result;
                OnResultRequestFinished(result);
                string errorMessage = "";
                switch(result.GetErrorCode()){
                    case ErrorCode.ERR_QUEST_NOT_EXIST_QUEST_DATA:{
                        errorMessage = GameString.GetString(Message.error_msg.ERR_QUEST_NOT_EXIST_QUEST_DATA)[0];
                        needMoveToOpening = true;
                        break;
                    }
                    case ErrorCode.ERR_QUEST_NO_RESULT_PARAM:{
                        errorMessage = GameString.GetString(Message.error_msg.ERR_QUEST_NO_RESULT_PARAM)[0];
                        needMoveToOpening = true;
                        break;
                    }
                    case ErrorCode.ERR_QUEST_NOT_SUPPORT_PARAM:{
                        // 不正な操作
                        errorMessage = GameString.GetString(Message.error_msg.ERR_QUEST_NOT_SUPPORT_PARAM)[0];
                        needMoveToOpening = true;
                        break;
                    }
                    case ErrorCode.SUCCESS:{
                        // Only a failed, live multi battle tells the partner it retired.
                        if(IsMulti() && !Singleton<CoopManager>.I.IsAI && clearStatus == "fail") {
                            Singleton<ValnetixWebSocket>.I.Send(new Coop_Model_Retire());
                        }

                        needMoveToOpening = false;

                        // save received reward
                        if(result.reward.equipments != null) {
                            Singleton<LocalCacheManager>.I.Equipments.@get((model) => {
                                model.equipments.AddRange(result.reward.equipments);
                                Singleton<LocalCacheManager>.I.Equipments.Update(model);
                            });
                        }

                        if(result.reward.items != null) {
                            Singleton<LocalCacheManager>.I.Items.@get((model) => {
                                // Items are merged by id. Example: 2 cached and 3 rewarded of the
                                // same id gives a count of 5; ids not yet cached are appended.
                                foreach(ItemModel resultItem in result.reward.items) { // アイテム個数をマージする
                                    ItemModel mergedItem = null;
                                    foreach(ItemModel item in model.items) {
                                        if(item.id == resultItem.id) {
                                            item.count += resultItem.count;
                                            mergedItem = item;
                                            break;
                                        }
                                    }
                                    if(mergedItem == null) {
                                        model.items.Add(resultItem); // すでに持っているアイテムでなければ登録する
                                    }
                                }
                                Singleton<LocalCacheManager>.I.Items.Update(model);
                            });
                        }

                        // Any recipe reward empties the whole recipe cache rather than merging
                        // into it.
                        if(result.reward.recipe != null) {
                            Singleton<LocalCacheManager>.I.Recipes.Clear();
                        }

                        if(result.canFollow) {
                            friendModel = result.partner;
                        }

                        if(result.my != null) {
                            Singleton<LocalCacheManager>.I.My.Update(new UserMyModel(result.my));
                        }

                        // A tutorialFlag of 0 and a faceId of -1 leave the cached values as they
                        // are.
                        if(result.tutorialFlag != 0) {
                            Singleton<LocalCacheManager>.I.TutorialFlag = result.tutorialFlag;
                        }

                        if(result.faceId != -1) {
                            Singleton<LocalCacheManager>.I.FaceId = result.faceId;
                            Singleton<UserSettings>.I.AdviceCharacterFaceID = result.faceId;
                        }

                        // Achievements are unlocked only after the caller's success action has
                        // run.
                        success(result);
                        NetworkNative.unlockAchievements(result.achievements);
                        break;
                    }
                    default:{
                        // 不正な通信が発生しました。
                        errorMessage = GameString.GetString(Message.Common_msg.NETWORK_ERROR_YESNO);
                        needMoveToOpening = true;
                        break;
                    }
                }
                if(errorMessage != string.Empty) {
                    ShowDialog(delegate() {
                        RequestResultModel(success);
                    }, delegate() {
                        OpenLostResultExeptionDialog(() => {
                            RequestResultModel(success);
                        });
                    }, null, errorMessage);
                }
            })
        );
    }

    /// <summary>
    /// Hook for subclasses to add request parameters after the base set and before sending.
    /// </summary>
    protected virtual void AddParameterForResultRequest(Dictionary<string, string> parameters) {

    }
    protected virtual void OnResultRequestFinished(QuestResultModel result) {

    }

    /// <summary>
    /// Uses the owner's one-time token if present, else the cached generated token, and saves the
    /// battle data under that token before sending. Errors in the response open an error dialog.
    /// result "SUCCESS" refreshes PrevMyExt, then runs success, then re-saves the battle data
    /// without a token. Anything else gives a retry dialog.
    /// </summary>
    void RequestContinueModel(System.Action success) {
        Singleton<GUIManager>.I.DispConnecting(true, false);
        string token = Owner.OnetimeContinueToken;
        if(string.IsNullOrEmpty(token)) {
            token = GetContinueRequestToken();
        }
        Dictionary<string, string> parameters = HTTP.MakePostParams2(new string[] {
            "token", token
        });

        // save current battle data to use next continue
        Owner.SaveBattleData(token);

        if(IsMulti()) {
            parameters.Add("ai", !Singleton<CoopManager>.I.IsAI ? "0" : "1");
        }
        Singleton<HTTPRequest2>.I.RequestAPI<ContinueResultModel>(RequestUrlForContinue, parameters, new APISuccess<ContinueResultModel>(delegate(ContinueResultModel result) {
            // Clearing the token only on SUCCESS means a retry after failure reuses the same
            // token.
            if(result.GetErrorCode() == ErrorCode.SUCCESS) {
                ClearContinueRequestToken();
            }
            if (result.myExt != null) {
                Singleton<LocalCacheManager>.I.MyExt.Update(new UserMyExtModel(result.myExt));
            }
            Singleton<GUIManager>.I.DispConnecting(false, false);
            if(result.error != null && result.error.Count > 0) {
                needMoveToOpening = true;
                ShowErrorDialog(result);
            } else if(result.result == "SUCCESS") {
                needMoveToOpening = false;
                Owner.BattleData.PrevMyExt.myExt = result.myExt;
                success();
                // save null for clear
                Owner.SaveBattleData();
            } else {
                needMoveToOpening = true;
                ShowDialog(delegate() {
                    RequestContinueModel(success);
                }, delegate() {
                    OpenLostResultExeptionDialog(() => {
                        RequestContinueModel(success);
                    });
                }, null, GameString.GetString(Message.Common_msg.NETWORK_ERROR_YESNO));
            }
        }));
    }

	/// <summary>
	/// Multi requests, including AI-partner ones, go to the co-op endpoints.
	/// </summary>
	protected virtual string RequestUrlForContinue {
		get {
            if(IsMulti()) {
                return "/coop/continue";
            }
		    return "/quest/continue";
		}
	}

    protected virtual string RequestUrlForResult {
        get {
            if(IsMulti()) {
                return "/coop/result";
            }
            return "/quest/result";
        }
    }

    /// <summary>
    /// Unlike IsCoop, this is also true when the partner is AI.
    /// </summary>
    protected bool IsMulti() {
        return (Singleton<CoopManager>.I.IsCoop || Singleton<CoopManager>.I.IsAI);
    }

    /// <summary>
    /// Success shows a confirmation and then fades out. A failure offers a retry or leaving without
    /// following.
    /// </summary>
    void RequestFollowFriend() {
        string success = string.Format(GameString.GetString(Message.Common_msg.FRIEND_FOLLOW_SUCCESS), friendModel.name);

        Singleton<GUIManager>.I.DispConnecting(true, false);
        Dictionary<string, string> parameters = HTTP.MakePostParams2(new string[] { "id", friendModel.id.ToString() });
        Singleton<HTTPRequest2>.I.RequestAPI<FollowModel>("/friend/follow", parameters, new APISuccess<FollowModel>(delegate(FollowModel response) {
            Singleton<GUIManager>.I.DispConnecting(false, false);
            if(response.GetErrorCode() == ErrorCode.SUCCESS){
                if(response.my != null) {
                    Singleton<LocalCacheManager>.I.My.Update(new UserMyModel(response.my));
                } 
                ShowDialog(delegate() {
                    FadeOut();
                }, null, null, success);
            } else {
                ShowDialog(delegate() {
                    RequestFollowFriend();
                }, delegate() {
                    FadeOut();
                }, null, response.GetErrorMessage());
            }
        }));
    }

    /// <summary>
    /// A non-continuous exit releases the thumbnail atlas, disposes every loaded resource holder,
    /// clears the save data and unloads stage resources. Every exit stops the BGM, runs all
    /// phase-end handlers and removes enemies and gimmicks; friendly characters stay.
    /// </summary>
    void CleanBattleScene() {
        if(!isContinuous) {
            DynamicAtlas.RemoveAtlas(ConstantAtlasName.PLAYR_THUMB);
            Owner.LoadedResources.Values.ToList().ForEach(delegate(ResourceHolder holder) {
                if(holder != null) {
                    holder.Dispose();
                }
            });
            Owner.LoadedResources.Clear();
            Owner.ClearBattleSaveData();
            StageObjectResourceProvider.UnloadResources();
        }
        Singleton<InputManager>.I.HorizenDrag = null;
        Singleton<InputManager>.I.VerticalDrag = null;
        if(Singleton<Sounds>.I.m_BGMPlayer.isPlaying) {
            Singleton<Sounds>.I.StopBGM();
        }
        if(!Singleton<DataTransferManager>.I.IsFirstBattle && isContinuous) {
            Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Battle_DL);
        }

        // Handlers are gathered from all characters, enemies included, before RemoveCharacter
        // destroys the enemies.
        var handlers = from chara in Owner.StageObjectManager.Characters
                       from handler in chara.GetComponents(typeof(IPhaseEndHandler)).Cast<IPhaseEndHandler>()
                       select handler;
        foreach(IPhaseEndHandler handler in handlers) {
            handler.OnPhaseEnd();
        }

        RemoveCharacter();
        RemoveStageGimmicks();
    }

    void RemoveCharacter() {
        // Remove non-friend only
        foreach(CharacterBase chara in StageObjectUtils.Enemies(Owner.StageObjectManager.Characters).ToArray()) {
            StageObjectManager.I.RemoveStageObject(chara);
            UnityEngine.Object.Destroy(chara.gameObject);
        }
    }

    void RemoveStageGimmicks() { // ギミックを除去
        foreach(StageGimmickBase gimmick in Owner.StageObjectManager.Gimmicks.ToArray()) {
            // Unity's object check skips gimmicks whose object was already destroyed.
            if(gimmick) {
                gimmick.OnDestroy();
                UnityEngine.Object.Destroy(gimmick.gameObject);
                Owner.StageObjectManager.RemoveStageObject(gimmick);
            }
        }
    }

    /// <summary>
    /// Every dialog here is the shared action dialog with a null title, so the title argument has
    /// no effect.
    /// </summary>
    void ShowDialog(System.Action onForward = null, System.Action onBack = null, string title = null, string description = null) {
        Menu_ActionDialog dialog = GUIManager.GetMenu<Menu_ActionDialog>(false);
        dialog.OnOpenWithAction(onForward, onBack, null, description);
    }

    /// <summary>
    /// Without an animation asset map nothing is spawned, so IsLogoPlaying returns false and the
    /// logo waits end at once. The logo is parented to the GUI camera 10 units back; a defeat also
    /// fades the BGM out over 0.9 seconds.
    /// </summary>
    void PlayLogoAnimation() {
        if(Singleton<BattleManager>.I.AnimationAssetMap == null) return;
        if(Singleton<SceneManager>.I.m_IsCleared) {
            this.clearAnim = UnityEngine.Object.Instantiate(Singleton<BattleManager>.I.AnimationAssetMap.GetAsset("Clear")) as GameObject;
            this.clearAnim.transform.parent = Singleton<GUIManager>.I.GUICamera.transform;
            this.clearAnim.transform.localPosition = Vector3.zero + Vector3.back * 10f;
            this.clearAnim.animation.Play();
        } else {
            Singleton<Sounds>.I.FadeOutBGM(0.9f, null, false);
            this.defeatAnim = UnityEngine.Object.Instantiate(Singleton<BattleManager>.I.AnimationAssetMap.GetAsset("Defeat")) as GameObject;
            this.defeatAnim.transform.parent = Singleton<GUIManager>.I.GUICamera.transform;
            this.defeatAnim.transform.localPosition = Vector3.zero + Vector3.back * 10f;
            this.defeatAnim.animation.Play();
        }
    }

    /// <summary>
    /// Destroyed logos are not nulled; Unity's object checks treat them as false afterwards.
    /// </summary>
    void StopLogoAnimation() {
        if(this.clearAnim) {
            UnityEngine.Object.Destroy(this.clearAnim);
        }
        if(this.defeatAnim) {
            UnityEngine.Object.Destroy(this.defeatAnim);
        }
    }

    /// <summary>
    /// When a clear logo exists, its state alone decides the result.
    /// </summary>
    bool IsLogoPlaying() {
        if(this.clearAnim) {
            return this.clearAnim.animation.isPlaying;
        }
        if(this.defeatAnim && this.defeatAnim.animation.isPlaying) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The forward button leads back to the solo continue dialog, or in co-op to the host dialog. A
    /// lack-of-gold error overrides either with the purchase dialog.
    /// </summary>
    void ShowErrorDialog(IErrorResponseModel result) {
        System.Action continueRetireAction = OpenContinueDialog;
        if(Singleton<CoopManager>.I.IsCoop) {
            continueRetireAction = ShowMyContinueDialog;
        }

        switch(result.GetErrorCode()) {
            case ErrorCode.ERR_QUEST_LACK_GOLD: {
                continueRetireAction = OpenPurchaseDialog;
                break;
            }
        }
        ShowDialog(continueRetireAction, null, null, result.GetErrorMessage());
    }

    /// <summary>
    /// Looked up on first use and cached for later calls.
    /// </summary>
    Menu_MultiContinueDialog ConfirmDialog {
        get {
            if(m_ConfirmDialog == null) {
                m_ConfirmDialog = GUIManager.GetMenu<Menu_MultiContinueDialog>(false);
            }
            return m_ConfirmDialog;
        }
    }

    string GetContinueRequestToken() {
        if(m_ContinueRequestToken == string.Empty) {
            m_ContinueRequestToken = Singleton<LoginManager>.I.GenerateToken();
        }
        return m_ContinueRequestToken;
    }
    void ClearContinueRequestToken() {
        m_ContinueRequestToken = string.Empty;
    }

    /// <summary>
    /// Returns a copy of the cached data. When nothing is cached it starts a fetch with no callback
    /// and returns null, and callers then keep their previous value.
    /// </summary>
    MyExtModel GetCurrentMyExtForContinue() {
        UserMyExtModel clone = Singleton<LocalCacheManager>.I.MyExt.GetClone();
        if (clone != null)
        {
            return clone.myExt;
        }
        else {
            Singleton<LocalCacheManager>.I.MyExt.@get(null);
            return null;
        }
    }
}
