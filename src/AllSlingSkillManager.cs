/*
 * Tracks each side's coop points, which fill a shared bar toward the all-sling skill, and runs
 * that skill's start and end on this client. A defeat adds points through OnDefeat on the
 * controlling client, which also sends a packet so the other client's OnPlayerAddCoopPoints adds
 * the same amount; AddCoopPoints then animates both bars. Update polls IsReadyForInvoke every
 * frame to show or reset the start button. BeginAllSlingSkill locks input, rewinds the timer,
 * spends the points and makes this client send for its own player and receive for the partner.
 * EndAllSlingSkill restores every character's mode from CoopManager and moves the battle to
 * TURN_END.
 */
using System;
using System.Linq;
using UnityEngine;

public class AllSlingSkillManager : MonoBehaviour
{
    private static Logger _logger = Logging.GetLogger("root.all-sling-skill-manager");

    /// <summary>
    /// Resolves through the CoopManager singleton, which takes this component from its own game
    /// object in Initialize, so it is null until that has run.
    /// </summary>
    public static AllSlingSkillManager I { get { return CoopManager.I.AllSlingSkillManager; } }

    private float _hostCoopPoints;

    /// <summary> ホスト側プレイヤーのオールスリングポイント </summary>
    public float HostCoopPoints
    {
        get
        {
            return _hostCoopPoints;
        }
        set
        {
            // Each side's points stay within 0..100 whatever is added, so 80 + 50 stores 100; the
            // sum in CoopPoints can therefore reach 200.
            _hostCoopPoints = Mathf.Clamp(value, 0f, 100f);
        }
    }

    private float _guestCoopPoints;

    /// <summary> ゲスト側プレイヤーのオールスリングポイント </summary>
    public float GuestCoopPoints
    {
        get
        {
            return _guestCoopPoints;
        }
        set
        {
            _guestCoopPoints = Mathf.Clamp(value, 0f, 100f);
        }
    }

    /// <summary>
    /// Holds an absolute deadline on the realtimeSinceStartup clock, not a duration;
    /// RewindAllSlingTimer sets it 15 seconds ahead.
    /// </summary>
    private float _allSlingTimer;

    /// <summary>
    /// オールスリング開始からのタイマー
    /// </summary>
    public float AllSlingTimer
    {
        get
        {
            // Remaining seconds until the deadline, floored at 0: a deadline of 115 with the clock
            // at 110 gives 5. Real time is used, so Time.timeScale does not change it.
            return Mathf.Max(0f, this._allSlingTimer - Time.realtimeSinceStartup);
        }
    }

    /// <summary>
    /// オールスリングが発動中か否か
    /// </summary>
    public bool IsUsing
    {
        get
        {
            // True only while the deadline lies ahead, so the skill counts as active for 15 real
            // seconds after the last rewind.
            return AllSlingTimer > 0f;
        }
    }

    /// <summary>
    /// オールスリングポイントの合計値
    /// </summary>
    public float CoopPoints
    {
        get
        {
            return _hostCoopPoints + _guestCoopPoints;
        }
    }

    /// <summary>
    /// Only when isSender is true is ALL_SLING_SKILL_BEGIN sent to the other client; every other
    /// step runs either way.
    /// </summary>
    public void BeginAllSlingSkill(bool isSender)
    {
        // Input is locked with this object as the key; EndAllSlingSkill unlocks with the same key.
        GUIManager.GetMenu<Menu_FaceInGame>(false).InputLocker.Lock(this);
        Singleton<BattleManager>.I.achievementParams.DualComboNum++;

        RewindAllSlingTimer();

        // The points are spent here: both counters and both bars go straight to zero with no
        // tween.
        ClearCoopPoints();

        AllSlingUI.I.LowerUI.gameObject.SetActive(false);
        AllSlingUI.I.UpperUI.gameObject.SetActive(true);

        AllSlingUI.I.UpperUI.Show();
        GUIManager.GetMenu<Menu_FaceInGame>(false).Close("None");
        GUIManager.GetMenu<Menu_TurnList>(false).CloseTurnList(null);
        GUIManager.GetMenu<Menu_InfoDialog>(false).Close("None");
        GUIManager.GetMenu<Menu_DestructGauge>(false).Hide(false);

        Player[] allPlayers;
        Player controllablePlayer;
        Player[] nonControllablePlayers;
        // GetPlayers uses First, so this throws if no living non-reserve player is controllable on
        // this device.
        GetPlayers(out allPlayers, out controllablePlayer, out nonControllablePlayers);

        _logger.LogDebug("All-sling-skill started with the player `{0}' as {1}.", controllablePlayer, CoopManager.I.IsHost() ? "host" : "guest");

        // This client's own player becomes the network sender, and its stored packets are erased
        // so older ones are not read during the skill.
        var sender = controllablePlayer.ComponentCache.GetComponent<Coop_Helper>(true);
        sender.ChangeNetworkMode(COOP_NETWORK_MODE.SENDER);
        controllablePlayer.PacketReceiver.EraseAllPackets();

        var receivers = nonControllablePlayers.ToArray();
        foreach (var receiver in receivers)
        {
            var helper = receiver.ComponentCache.GetComponent<Coop_Helper>(true);
            helper.ChangeNetworkMode(COOP_NETWORK_MODE.RECEIVER);
            receiver.PacketReceiver.EraseAllPackets();
        }

        // Living non-player characters switch to INTERCOMMUNICATION; those without a Coop_Helper
        // still have their packets erased.
        var otherCharacters = BattleManager.I.GetCharacters(GetCharactersPlayerType.NonPlayer, GetCharactersTeamType.Any, GetCharactersLifeState.Alive);
        foreach (var other in otherCharacters)
        {
            var helper = other.ComponentCache.GetComponent<Coop_Helper>(false);
            if (helper) helper.ChangeNetworkMode(COOP_NETWORK_MODE.INTERCOMMUNICATION);
            other.PacketReceiver.EraseAllPackets();
        }

        // The camera follows this device's player with no offset for the length of the skill.
        Singleton<BattleManager>.I.BattleCamera.ComponentCache.GetComponent<ChaseCameraController>(true).ChasingTarget = controllablePlayer.CacheTrans;
        Singleton<BattleManager>.I.BattleCamera.ComponentCache.GetComponent<ChaseCameraController>(true).ChasingTargetOffset = Vector3.zero;

        if (isSender)
        {
            var p = PacketUtils.CreatePacketAddressedToCoopManager<Coop_Model_Base>(PACKET_TYPE.ALL_SLING_SKILL_BEGIN);
            ValnetixWebSocket.I.Send(p);
        }

        Sounds.I.PlayBattleSE(Sounds.I.BattleSE.AllSkill_Cutin);

        // The living players are captured once; the wait below and the mode change after it act on
        // this same set.
        var cutInPlayers = StageObjectUtils.Alive<Player>(StageObjectManager.I.NonReservePlayers);
        foreach (var p in cutInPlayers)
        {
            p.State.Change(Logic_Character_State.STATE.PLAYER_CUT_IN, true);
        }

        // The cut-in is over only when every captured player has left the CUT_IN-tagged animator
        // state and at least 1.6 seconds of game time have passed; an animation ending at 1.2 s
        // still waits until 1.6 s.
        var cutInFinishAt = Time.time + 1.6f;
        var cutInWait = this.WaitUntil(
            () => cutInPlayers.All(p => p.CacheAnimator.GetCurrentAnimatorStateInfo(0).tagHash != AnimatorHashes.GetHash("CUT_IN") && cutInFinishAt < Time.time)
        );
        // After the wait each captured player enters ALL_SLING_SKILL mode and starts the finish
        // timer on its AllSlingSkillState.
        this.InvokeAfterCoroutine(cutInWait, () =>
        {
            foreach (var p in cutInPlayers)
            {
                p.ChangeSkillMode(PLAYER_SKILL_MODE.ALL_SLING_SKILL);
                p.GetComponent<AllSlingSkillState>(true).StartFinishTimer();
            }
        });
    }

    public void EndAllSlingSkill(bool isSender)
    {
        // Only the client that ends the skill sends ALL_SLING_SKILL_END; the restore steps below
        // run on both.
        if (isSender)
        {
            var p = PacketUtils.CreatePacketAddressedToCoopManager<Coop_Model_Base>(PACKET_TYPE.ALL_SLING_SKILL_END);
            ValnetixWebSocket.I.Send(p);
        }

        Player[] allPlayers;
        Player controllablePlayer;
        Player[] nonControllablePlayers;
        GetPlayers(out allPlayers, out controllablePlayer, out nonControllablePlayers);

        _logger.LogDebug("The player `{0}' start to synchronize end of all-sling-skill as {1}.", controllablePlayer, CoopManager.I.IsHost() ? "host" : "guest");

        var allCharacters = BattleManager.I.GetCharacters(
            GetCharactersPlayerType.Any,
            GetCharactersTeamType.Any,
            GetCharactersLifeState.Alive);
        foreach (var character in allCharacters)
        {
            var helper = character.ComponentCache.GetComponent<Coop_Helper>(false);
            if (helper)
            {
                // CurrentNetworkMode depends only on the active character and the turn owner, not
                // on this character, so every character gets the same mode.
                helper.ChangeNetworkMode(CoopManager.I.CurrentNetworkMode);
            }
            character.PacketReceiver.EraseAllPackets();
        }
        foreach (var p in allPlayers)
        {
            // The state change is forced on every living non-reserve player, not only this
            // device's.
            p.State.Change(Logic_Character_State.STATE.ALL_SLING_SKILL_END, true);
        }

        Singleton<BattleManager>.I.ChangeState(BATTLE_STATE.TURN_END);

        AllSlingUI.I.UpperUI.Hide();
        AllSlingUI.I.LowerUI.gameObject.SetActive(true);
        AllSlingUI.I.LowerUI.ResetUI();

        GUIManager.GetMenu<Menu_FaceInGame>(false).Open("None");
        GUIManager.GetMenu<Menu_TurnList>(false).OpenTurnList(false);
        // Unlocks with the same key that BeginAllSlingSkill used to lock.
        GUIManager.GetMenu<Menu_FaceInGame>(false).InputLocker.Unlock(this);
        GUIManager.GetMenu<Menu_DestructGauge>(false).Show(false);
    }

    /// <summary>
    /// player がキャラクターを撃破した際に呼ぶ。
    /// hostPoints、guestPoints を設定し、RefreshCoopPointBars を呼ぶ。
    /// </summary>
    /// <param name="player"></param>
    public void AddCoopPoints(Player player, float points)
    {
        // Ids 0 and 2 count for the host and 1 and 3 for the guest; any other id adds nothing, but
        // the bars are still refreshed.
        if (CoopManager.I.IsHostPlayer(player.Id))
            HostCoopPoints += points;
        else if (CoopManager.I.IsGuestPlayer(player.Id))
            GuestCoopPoints += points;
        this.RefreshCoopPointBars();
    }

    /// <summary> Points of one defeat: half the bar, so one defeat by each player fills it. </summary>
    public const float DefeatCoopPoints = 50f;

    /// <summary>
    /// player defeated a character: the client that controls the player adds its points and tells
    /// the other client by PLAYER_ADD_COOP_POINTS, which adds them alike (OnPlayerAddCoopPoints).
    /// </summary>
    public void OnDefeat(Player player)
    {
        // Only the client that controls the player counts the defeat here; the other client counts
        // it once the packet arrives, so each client adds it once.
        if (!CoopManager.I.IsControllablePlayer(player.Id)) return;
        AddCoopPoints(player, DefeatCoopPoints);
        var p = PacketUtils.CreatePacketAddressedToCoopManager<Coop_Model_PlayerAddCoopPoints>(PACKET_TYPE.PLAYER_ADD_COOP_POINTS);
        p.PlayerId = player.Id;
        p.Points = DefeatCoopPoints;
        // When CoopManager processes this packet on the other side, it sends this rpc name as a
        // message to its game object, which reaches OnPlayerAddCoopPoints on this component.
        p.rpc = "OnPlayerAddCoopPoints";
        ValnetixWebSocket.I.Send(p);
    }

    /// <summary> A PLAYER_ADD_COOP_POINTS packet received (CoopManager calls its rpc once it is in). </summary>
    void OnPlayerAddCoopPoints()
    {
        // SendMessage passes no argument, so the newest PLAYER_ADD_COOP_POINTS packet is read from
        // CoopManager's receiver; Last throws if none is stored. The packet is then handed to
        // AddDeleteQueue.
        var packet = (Coop_Model_PlayerAddCoopPoints)CoopManager.I.PacketReceiver.packets.Last(p => p.packet_type == PACKET_TYPE.PLAYER_ADD_COOP_POINTS);
        CoopManager.I.PacketReceiver.AddDeleteQueue(packet);
        AddCoopPoints((Player)StageObjectManager.I.GetCharacter(packet.PlayerId), packet.Points);
    }

    /// <summary>
    /// Points of this device's side: the host's on the host, the guest's otherwise; SubCoopPoints
    /// returns the partner's.
    /// </summary>
    public float MainCoopPoints
    {
        get
        {
            if (CoopManager.I.IsHost()) return HostCoopPoints;
            return GuestCoopPoints;
        }
    }

    public float SubCoopPoints
    {
        get
        {
            if (CoopManager.I.IsHost()) return GuestCoopPoints;
            return HostCoopPoints;
        }
    }

    public void RefreshCoopPointBars()
    {
        // The tween starts from the bars' current positions, so a refresh that cuts into a running
        // tween continues from where the bars are.
        var initialProgress1 = AllSlingUI.I.LowerUI.Bar1.NormalizedProgress;
        var initialProgress2 = AllSlingUI.I.LowerUI.Bar2.NormalizedProgress;
        // orangeBar: 値が小さくなる方向
        var destProgress1 = MainCoopPoints / 100f;
        // 値が大きくなる方向
        var destProgress2 = SubCoopPoints / 100f;
        // If the two fractions together exceed a full bar, the excess is split evenly so the bars
        // meet without overlapping: 0.8 and 0.5 give 0.15 each off, leaving 0.65 and 0.35.
        var excessDivision = (destProgress1 + destProgress2 - 1.0f) * 0.5f;
        if (excessDivision > 0f)
        {
            destProgress1 -= excessDivision;
            destProgress2 -= excessDivision;
        }
        // Any running refresh tween is stopped by name first, so two tweens never write the bars
        // at once.
        iTween.StopByName(this.gameObject, "refresh_coop_point");
        var tweenArgs = new System.Collections.Hashtable();
        tweenArgs.Add("name", "refresh_coop_point");
        tweenArgs.Add("from", 0f);
        tweenArgs.Add("to", 1f);
        tweenArgs.Add("time", 0.5f);
        tweenArgs.Add("easetype", iTween.EaseType.easeInOutQuad);
        // The tween only drives t from 0 to 1 over 0.5 s with ease-in-out; onupdate lerps each bar
        // from its captured start to its target.
        tweenArgs.Add("onupdate", new Action<float>(t =>
        {
            AllSlingUI.I.LowerUI.Bar1.NormalizedProgress = Mathf.Lerp(initialProgress1, destProgress1, t);
            AllSlingUI.I.LowerUI.Bar2.NormalizedProgress = Mathf.Lerp(initialProgress2, destProgress2, t);
        }));
        iTween.ValueTo(this.gameObject, tweenArgs);
    }

    /// <summary>
    /// player が指定の ALL SLING SKILL を使用可能な状態であるか判定する。
    /// </summary>
    private bool CanAllSling(Player player)
    {
        // A player qualifies only while active in the hierarchy, not eaten, petrified, frozen or
        // in a countdown-death turn, and with at least one sling skill on its weapon.
        return
            player.gameObject.activeInHierarchy &&
            !player.Status.IsEatenByMonster &&
            !player.Status.IsPetrified &&
            !player.Status.IsFrozen &&
            !player.Status.IsCountDownDeathInvokeTurn &&
            player.Parameter.WeaponParam.GetSlingSkills().Any();
    }

    /// <summary>
    /// オールスリングが発動可能な状態であるか判定する。
    /// </summary>
    public bool IsReadyForInvoke()
    {
        // Needs 100 combined points, a current player controlled here in ATTACK_HOLD during
        // TURN_MAIN or TURN_START, that player able to sling, and at least one living partner
        // player able to sling. The checks short-circuit, so CurrentPlayer is tested before its Id
        // is read.
        return
            HostCoopPoints + GuestCoopPoints >= 100 &&
            BattleManager.I.CurrentPlayer &&
            CoopManager.I.IsControllablePlayer(BattleManager.I.CurrentPlayer.Id) &&
            BattleManager.I.CurrentPlayer.State.Current == Logic_Character_State.STATE.ATTACK_HOLD &&
            (
                BattleManager.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN ||
                BattleManager.I.State.CurrentStateNo == BATTLE_STATE.TURN_START
            ) &&
            CanAllSling(BattleManager.I.CurrentPlayer) &&
            StageObjectUtils.Alive(CoopManager.I.GetNonControllablePlayers()).Where(CanAllSling).Any();
    }

    void Update()
    {
        // Runs only in coop mode with a live session; once ChangeSingleMode sets IsCoop to false
        // the button is no longer updated.
        if (Singleton<DataTransferManager>.I.CoopMode && CoopManager.I.IsCoop)
        {
            if (IsReadyForInvoke())
            {
                AllSlingUI.I.LowerUI.ShowStartButton();
            }
            else
            {
                AllSlingUI.I.LowerUI.ResetUI();
            }
        }
    }

    public void ClearCoopPoints()
    {
        // Writes the fields directly rather than through the clamped properties, and sets the bars
        // at once with no tween.
        _hostCoopPoints = 0f;
        _guestCoopPoints = 0f;
        AllSlingUI.I.LowerUI.Bar1.NormalizedProgress = 0f;
        AllSlingUI.I.LowerUI.Bar2.NormalizedProgress = 0f;
    }

    public void RewindAllSlingTimer()
    {
        // Sets the deadline 15 real seconds ahead; AllSlingTickTimer reports the remaining time
        // against the same 15-second total.
        _allSlingTimer = Time.realtimeSinceStartup + 15;
    }

    public void AllSlingTickTimer()
    {
        // Passes the remaining time and the full 15 seconds to the upper UI; both are TimeSpans
        // built from seconds.
        AllSlingUI.I.UpperUI.SetRemainingTime(TimeSpan.FromSeconds(AllSlingTimer), TimeSpan.FromSeconds(15));
    }

    private void GetPlayers(out Player[] allPlayers, out Player controllablePlayer, out Player[] nonControllablePlayers)
    {
        allPlayers = BattleManager.I.GetCharacters(GetCharactersPlayerType.NonReservePlayer, GetCharactersTeamType.Any, GetCharactersLifeState.Alive).Cast<Player>().ToArray();
        // The controllable player is the first match in the array; every other living non-reserve
        // player goes into nonControllablePlayers.
        var p = controllablePlayer = allPlayers.First(c => CoopManager.I.IsControllablePlayer(c.Id));
        nonControllablePlayers = allPlayers.Where(c => c != p).ToArray();
    }
}
