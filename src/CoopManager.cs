/*
 * Keeps the coop session state for one device: which side it plays, the partner ids, character
 * selections, retirement flags and the queue of incoming packets. The web socket handler
 * registered in Initialize deserializes each packet and enqueues it, and Update drains the queue
 * in order every frame through ProcessPacket. ProcessPacket stores each packet in its target's
 * PacketReceiver and may call its rpc with SendMessage; a packet that is not due yet stops
 * draining and everything behind it waits. Helpers map character ids 0 to 3 to host or guest and
 * derive the turn owner and network mode from them. ChangeSingleMode turns a broken session into
 * single play by handing the other players to AI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CoopManager : Singleton<CoopManager>
{
    /// <summary>
    /// Character ids: host main 0, guest main 1, host sub 2, guest sub 3; IsHostPlayer,
    /// IsGuestPlayer and GetTurnOwner compare ids with these values.
    /// </summary>
    public enum CHARACTER_INDEX
    {
        HOST_MAIN,
        GUEST_MAIN,
        HOST_SUB,
        GUEST_SUB,
        MAX_NUM
    }

    /// <summary> ターンの持ち主（ターン開始時点での計算になるので、ターン途中となるブレイク時などは実際とは異なる場合があります） </summary>
    public enum TURN_OWNER
    {
    HOST,   // ホスト
    GUEST,  // ゲスト
    OTHER,  // その他
    }

    /// <summary>
    /// A turn and sequence pair kept in m_ReceivedPacketSequences;
    /// ClearOldTurnReceivedPacktSequence drops pairs from earlier turns.
    /// </summary>
    public class TurnSequencePair
    {
        public int turn;
        public int sequence;

        public TurnSequencePair(int _turn, int _sequence)
        {
            turn = _turn;
            sequence = _sequence;
        }
    }

    /// <summary>
    /// Set in Initialize before the coop-mode checks, so it is assigned even outside coop mode.
    /// </summary>
    private AllSlingSkillManager _allSlingSkillManager;

    public AllSlingSkillManager AllSlingSkillManager { get { return _allSlingSkillManager; } }

    private float m_SynchronizedAt;
    /// <summary>
    /// First-in, first-out packets from the web socket, filled by the socket handler and drained in
    /// Update.
    /// </summary>
    Queue<Coop_Model_Base> m_Packets = new Queue<Coop_Model_Base>();
    List<TurnSequencePair> m_ReceivedPacketSequences = new List<TurnSequencePair> ();

    Coop_Model_ChangePlayer m_PlayerChangeModel;

    /// <summary>
    /// Created only when Initialize passes its checks; Change, GetState and Current use it without
    /// a null test, so they require coop mode with no save data.
    /// </summary>
    StateManager<COOP_STATE, CoopManager> m_CoopState;

    [SerializeField]
    bool m_IsCoop = false;
    [SerializeField]
    bool m_IsAI = false;

    [SerializeField]
    string m_fromId;
    [SerializeField]
    string m_toId;

    //プレイヤー２のデータ
    bool m_IsPlayer1 = false;
    /// <summary>
    /// True on the host device; IsHost and IsGuest combine it with m_IsCoop.
    /// </summary>
    bool m_mySelected = false;
    bool m_PartnerSelected = false;
    List<int> m_MySelectedIndexes = null;
    List<int> m_PartnerSelectedIndexes = null;
    [SerializeField]
    PacketReceiver m_PacketReceiver;

    bool m_IsMyRetired = false;
    bool m_IsPartnerRetired = false;

    protected override void Initialize()
    {
        // Taken from the same game object, so rpc messages sent to this object also reach
        // AllSlingSkillManager.
        _allSlingSkillManager = GetComponent<AllSlingSkillManager>();

        if( Singleton< DataTransferManager >.I.CoopMode == false ){
            return;
        }
        // Nothing below runs when BattleManager holds SaveData or BattleExistSaveData.
        if (Singleton<BattleManager>.I.SaveData != null || Singleton<BattleManager>.I.BattleExistSaveData != null) {
            return;
        }
        m_CoopState = new StateManager<COOP_STATE, CoopManager>();

        m_CoopState.AddState(COOP_STATE.INIT, typeof(State_Coop_Init), this);
        m_CoopState.AddState(COOP_STATE.PLAYER_SELECT, typeof(State_Coop_SelectCharacter), this);
        m_CoopState.AddState(COOP_STATE.BATTLE, typeof(State_Coop_Battle), this);
        // Without this registration no packet ever reaches m_Packets.
        RegisterPacketRecieveAction();
    }

    public void RegisterPacketRecieveAction()
    {
        // Each call adds another handler with +=, and each handler enqueues its own copy of every
        // packet, so this must run once.
        ValnetixWebSocket.I.ReceivePacketAction += (PACKET_TYPE type, int id, string s ) =>
        {
            // Packets with id -1 and heartbeats are dropped before deserializing; the JSON model
            // type comes from the packet type.
            if( id == -1 ){
                return;
            }

            if( type == PACKET_TYPE.HEARTBEAT ){
                return;
            }
            Coop_Model_Base packet = JSONSerializer.Deserialize<Coop_Model_Base>(s, PacketTypeUtils.GetModelType(type));
            EnqueuePacket(packet);
        };
    }

    void EnqueuePacket(Coop_Model_Base packet)
    {
        m_Packets.Enqueue(packet);
    }

    /// <summary>
    /// Returns false only to defer a packet; true means it was consumed, even when the target was
    /// missing or delivery threw.
    /// </summary>
    private bool ProcessPacket(Coop_Model_Base model)
    {
        var opePacket = model as Coop_Model_OperationPacket;
        // dest_object_id はターゲットが 0 以上。
        // ターゲットが CoopManager の場合は CoopManager.I.PacketReceiver を参照する都合上無視。
        // ターゲットが 0 以下の場合は STAGE（ 1000 は行動の戻りや Continue の結果 ）した時に受信している Packet.
        var destId = model.dest_object_id;
        // Turn checks start after turn 0; a packet whose turn number differs is logged but still
        // processed.
        if (Singleton<BattleManager>.I.TurnNo != 0) {
            if (model.turn_no == -1) {
                Debug.LogError("Turn No is not initizlied!!! Packet info : " + model); // 注意： PACKET_TYPE による。
            }
            if (model.turn_no != Singleton<BattleManager>.I.TurnNo) {
                Debug.LogError("model turnNo=" + model.turn_no +  "\tBattleManager.I.TurnNo=" + Singleton<BattleManager>.I.TurnNo + "\tPacket Type=" + model.packet_type);
            }
            // 送られてきた時間をチェック、送信時間が現在のターンでない場合はこの処理をすぎた後処理を行う
            if (opePacket != null) { // op, op_det, op_wheel
                // An operation packet stamped later than the current TurnTime returns false and
                // stays at the head of the queue until turn time catches up: time 3.2 against
                // TurnTime 3.0 waits.
                if (opePacket.time > Singleton<BattleManager>.I.TurnTime) {
                    return false;
                }
            }
        }

        try
        {
            // Id 1000 addresses CoopManager itself: the model goes into m_PacketReceiver and the
            // rpc is sent as a message to this game object's components.
            if (destId == 1000)
            {
                m_PacketReceiver.Set(model);
                if (!string.IsNullOrEmpty(model.rpc))
                {
                    SendMessage(model.rpc);
                }
            }
            else
            {
                // Any other id looks up a stage object; an unknown id is skipped and the packet
                // still counts as handled.
                StageObjectBase target = StageObjectManager.I.GetStageObject(destId);
                if (target != null)
                {
                    target.PacketReceiver.Set(model);

                    if (!string.IsNullOrEmpty(model.rpc))
                    {
                        Debug.LogError("GameObject RPC Called! : " + model.rpc);
                        target.gameObject.SendMessage(model.rpc);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
        return true;
    }

    /// <summary>
    /// Peeks before dequeuing so a deferred packet keeps its place; nothing behind it is handled
    /// until a later frame lets it through.
    /// </summary>
    void ProcessPacketQueue()
    {
        while (m_Packets.Count > 0)
        {
            var packet = m_Packets.Peek();
            var processResult = ProcessPacket(packet);
            if (processResult)
            {
                m_Packets.Dequeue();
            }
            else
            {
                // 正常に処理できないのでここで処理を止める。
                break;
            }
        }
    }

    /// <summary>
    /// 現在の通信モードを算出する
    /// 基本的には IsMyTurn() を直接呼ばず、このメソッドの返り値で判定する。
    /// </summary>
    public COOP_NETWORK_MODE CurrentNetworkMode
    {
        get
        {
            // OFFLINE outside coop; INTERCOMMUNICATION while the active player is in
            // ALL_SLING_SKILL; otherwise SENDER on the turn owner's device and RECEIVER on the
            // other. With no active player the host sends.
            if (!IsCoop)
                return COOP_NETWORK_MODE.OFFLINE;

            var aNonReservePlayer = BattleManager.I.ActiveCharacter as Player;
            if (aNonReservePlayer)
            {
                // AllSlingSkill は演出なので特別な扱いをする。
                if (aNonReservePlayer.State.Current == Logic_Character_State.STATE.ALL_SLING_SKILL)
                    return COOP_NETWORK_MODE.INTERCOMMUNICATION;

                return IsMyTurn() ? COOP_NETWORK_MODE.SENDER : COOP_NETWORK_MODE.RECEIVER;
            }
            return IsHost() ? COOP_NETWORK_MODE.SENDER : COOP_NETWORK_MODE.RECEIVER;
        }
    }

    public void ClearOldTurnReceivedPacktSequence()
    {
        // Drops sequence records and stored packets from earlier turns; those of the current turn
        // and later are kept.
        if (!IsCoop) return;
        m_ReceivedPacketSequences.RemoveAll((TurnSequencePair c) => {
            return c.turn < Singleton<BattleManager>.I.TurnNo;
        });
        m_PacketReceiver.packets.RemoveAll((Coop_Model_Base c) => {
            return c.turn_no < Singleton<BattleManager>.I.TurnNo;
        });
    }

    public void Change(COOP_STATE state)
    {
        m_CoopState.Change(state);
    }

    public State<CoopManager> GetState(COOP_STATE state)
    {
        return m_CoopState.GetState(state);
    }

    public COOP_STATE Current()
    {
        return m_CoopState.CurrentStateNo;
    }

    public bool IsHost()
    {
        // IsHost and IsGuest are both false outside coop, so neither side is assumed then.
        return m_IsCoop && IsPlayer1;
    }

    public bool IsGuest()
    {
        return m_IsCoop && !IsPlayer1;
    }

    public bool CheckOtherPlayer(int charaId)
    {
        // Treats id 0 as the host's and id 1 as the guest's: true when the id belongs to the other
        // side, such as 1 on player 1. Any other id returns false.
        if ((charaId == 0 && !m_IsPlayer1) || (charaId == 1 && m_IsPlayer1)) {
            return true;
        }

        return false;
    }

    void Update()
    {
        // Draining every frame means a deferred packet is retried until its turn time arrives.
        ProcessPacketQueue();
    }

    #region Accessor

    public bool IsCoop {
        get { return m_IsCoop; }
        set { m_IsCoop = value; }
    }

    public bool IsAI {
        get { return m_IsAI; }
        set { m_IsAI = value; }
    }

    public string FromId {
        get { return m_fromId; }
        set { m_fromId = value; }
    }
    public string ToId {
        get { return m_toId; }
        set { m_toId = value; }
    }

    public bool IsPlayer1 {
        get { return m_IsPlayer1; }
        set { m_IsPlayer1 = value; }
    }

    public string OwnerUserId {
        get {
            // The host's own user id is FromId and the guest's is ToId.
            if( IsPlayer1 )
            {
                return FromId;
            } else {
                return ToId;
            }
        }
    }

    public bool MySelected {
        get { return m_mySelected; }
        set { m_mySelected = value; }
    }

    public bool PartnerSelected {
        get { return m_PartnerSelected; }
        set { m_PartnerSelected = value; }
    }

    public List<int> MySelectedIndexes {
        get { return m_MySelectedIndexes; }
        set { m_MySelectedIndexes = value; }
    }

    public List<int> PartnerSelectedIndexes {
        get { return m_PartnerSelectedIndexes; }
        set { m_PartnerSelectedIndexes = value; }
    }

    public string getMySelectedIndexesString() {
        return implodeList (MySelectedIndexes );
    }

    public string getPartnerSelectedIndexesString() {
        return implodeList (PartnerSelectedIndexes);
    }

    string implodeList(List<int> list, string glue = ",")
    {
        // Joins the values with glue between them and none at the end: [2, 0, 3] gives "2,0,3" and
        // an empty list gives an empty string. A null list throws at Count.
        string str = string.Empty;
        int len = list.Count();
        int i = 0;
        foreach (int idx in list )
        {
            i++;
            str += idx;
            if (i != len ){
                str += glue;
            }
        }
        return str;
    }

    public PacketReceiver PacketReceiver
    {
        get
        {
            // Unity's null test also catches a destroyed component, which is then replaced by a
            // new one.
            if (m_PacketReceiver == null)
            {
                m_PacketReceiver = this.gameObject.AddComponent<PacketReceiver>();
            }
            return m_PacketReceiver;
        }
    }

    /// <summary>
    /// キャラクターが主人側プレイヤーものかどうか
    /// </summary>
    public bool IsHostPlayer(int characterId)
    {
        // True for ids 0 and 2 only.
        return characterId == (int)CHARACTER_INDEX.HOST_MAIN || characterId == (int)CHARACTER_INDEX.HOST_SUB;
    }

    /// <summary>
    /// キャラクターが客人側プレイヤーものかどうか
    /// </summary>
    public bool IsGuestPlayer(int characterId)
    {
        return characterId == (int)CHARACTER_INDEX.GUEST_MAIN || characterId == (int)CHARACTER_INDEX.GUEST_SUB;
    }

    /// <summary>
    /// この機器で制御可能なプレイヤーであるか
    /// </summary>
    public bool IsControllablePlayer(int characterId)
    {
        // ホスト側の端末か？
        if (Singleton<DataTransferManager>.I.LobbyModel.isOwner && this.IsHostPlayer(characterId))
            return true;
        // クライアント側の端末か？
        if (!Singleton<DataTransferManager>.I.LobbyModel.isOwner && this.IsGuestPlayer(characterId))
            return true;
        // Decided by the lobby's isOwner flag rather than IsHost, so it answers even when IsCoop
        // is false; ids outside 0 to 3 are controllable on neither device.
        return false;
    }

    /// <summary>
    /// ホスト側のプレイヤーがマッチング中はユーザープレイヤーの方だったが撤退後はAIになってしまうなどを考えて、もっぱら未使用。
    /// </summary>
    /// <returns></returns>
    public CharacterBase GetControllablePlayer()
    {
        // Picks the first living non-reserve character on this device's side; returns null outside
        // coop or when none is found.
        var players = BattleManager.I.GetCharacters(
            GetCharactersPlayerType.NonReservePlayer,
            GetCharactersTeamType.Any,
            GetCharactersLifeState.Alive);
        if (IsHost())
        {
            return players.FirstOrDefault(c => IsHostPlayer(c.Id));
        }
        if (IsGuest())
        {
            return players.FirstOrDefault(c => IsGuestPlayer(c.Id));
        }
        return null;
    }

    /// <summary>
    /// 現在のターンの持ち主を取得する。(ターン開始時点での計算になるので、ターン途中となるブレイク時などは実際とは異なる場合があります)
    /// </summary>
    public TURN_OWNER GetTurnOwner()
    {
        // Outside coop this is always OTHER; ActivePlayerId values outside 0 to 3 also give OTHER.
        if (!IsCoop)
            return TURN_OWNER.OTHER;
        switch (Singleton<BattleManager>.I.ActivePlayerId)
        {
        case (int)CHARACTER_INDEX.HOST_MAIN:
        case (int)CHARACTER_INDEX.HOST_SUB:   return TURN_OWNER.HOST;
        case (int)CHARACTER_INDEX.GUEST_MAIN:
        case (int)CHARACTER_INDEX.GUEST_SUB:  return TURN_OWNER.GUEST;
        default: return TURN_OWNER.OTHER;
        }
    }

    /// <summary> 現在のターンの持ち主が自身であるかの判定 </summary>
    public bool IsMyTurn()
    {   
        // Outside coop the owner is OTHER, so both tests fail and this returns false.
        if (IsHost() && GetTurnOwner() == TURN_OWNER.HOST)
            return true;
        if (!IsHost() && GetTurnOwner() == TURN_OWNER.GUEST)
            return true;
        return false;
    }

    /// <summary> 主人側プレイヤーのプレイヤーを取得する </summary>
    public IEnumerable<Player> GetHostPlayers()
    {
        // These filters are lazy and rerun over StageObjectManager.Players on every enumeration.
        return StageObjectManager.I.Players.Where((chara) => CoopManager.I.IsHostPlayer(chara.Id));
    }

    /// <summary> 客人側プレイヤーのプレイヤーを取得する </summary>
    public IEnumerable<Player> GetGuestPlayers()
    {
        return StageObjectManager.I.Players.Where((chara) => CoopManager.I.IsGuestPlayer(chara.Id));
    }

    /// <summary> この機器から操作可能なプレイヤーを取得する </summary>
    public IEnumerable<Player> GetControllablePlayers()
    {
        return StageObjectManager.I.Players.Where((chara) => CoopManager.I.IsControllablePlayer(chara.Id));
    }

    /// <summary> この機器から操作が不可能なプレイヤーを取得する </summary>
    public IEnumerable<Player> GetNonControllablePlayers()
    {
        return StageObjectManager.I.Players.Where((chara) => !CoopManager.I.IsControllablePlayer(chara.Id));
    }

    public bool IsMyRetired {
        get { return m_IsMyRetired; }
        set { m_IsMyRetired = value; }
    }

    public bool IsPartnerRetired {
        get { return m_IsPartnerRetired; }
        set { m_IsPartnerRetired = value; }
    }

    #endregion

    //sigleモードに変更する
    //切断した、もしくは会話イベントを画面外で拾った場合に実行
    public void ChangeSingleMode()
    {
        // The flags change first so UpdateNetworkMode and later reads of CurrentNetworkMode see a
        // non-coop session.
        IsCoop = false;
        IsAI = true;
        ToId = null;
        Singleton<BattleManager>.I.UpdateNetworkMode();

        CoopUserEntryType entryType = Singleton<DataTransferManager>.I.LobbyModel.isOwner ? CoopUserEntryType.Host : CoopUserEntryType.Guest;
        // Every player whose id is not a user player id for this device's entry type counts as
        // disconnected and is handed to AI.
        var disconnectedPlayers = StageObjectManager.I.Players.Where((p) => !PlayerConstants.IsUserPlayerId(entryType, p.Id));

        Logging.GetLogger("root.coop-init").LogDebug("Disconnected players: {0}", StageObjectUtils.JoinAsString(disconnectedPlayers));

        foreach (var player in disconnectedPlayers)
        {
            Logging.GetLogger("root.coopmanager-changeaimode").LogDebug("The player `{0}' is now AI.", player);
            // AIに切り替えます
            if (player.gameObject.GetComponent<Logic_Player_Input>() == null)
                player.gameObject.AddComponent<Logic_Player_Input>();
            // TurnMain状態つまり人(プレイヤー)が操作中の場合は強制的に終わらせます
            if (Singleton<BattleManager>.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN &&
                Singleton<BattleManager>.I.CurrentCharacter == player)
            {
                // A player in a countdown-death turn is killed first; then the turn is forced to
                // end so the battle does not wait for input that will not come.
                if( player.Status.IsCountDownDeathInvokeTurn )
                {
                    var countDownDeathStatus = player.ComponentCache.GetComponent<CountDownDeathStatus>(false);
                    if (countDownDeathStatus != null)
                    {
                        countDownDeathStatus.ForceKill();
                    }
                }
                player.ForceTurnEnd();
            }
        }
        // オートプレイになっては困るのでタイムアウト時のターンスキップ処理を外す
        foreach (var player in StageObjectManager.I.Players)
        {
            // TimeoutTurnSkip is removed from every player, this device's included.
            var turnSkip = player.GetComponent<TimeoutTurnSkip>();
            if (turnSkip)
                GameObject.Destroy(turnSkip);
        }
        // 現在の時間制限を止めます
        if (CountDownUI.I.IsPlaying)
        {
            // Stops only a countdown that is still playing.
            CountDownUI.I.Stop();
        }
        // ゲストの場合は、エネミーにAIを付ける。
        if (entryType == CoopUserEntryType.Guest)
        {
            // Only the guest adds AI to enemies; an enemy whose turn is under way starts acting at
            // once unless the battle has ended.
            foreach (var enemy in StageObjectUtils.Enemies(StageObjectManager.I.Characters))
            {
                Logging.GetLogger("root.coopmanager-changeaimode").LogDebug("The enemy `{0}' is now AI.", enemy);
                enemy.AddAI();
                if (Singleton<BattleManager>.I.CurrentCharacter == enemy
                    && Singleton<BattleManager>.I.State.CurrentStateNo != BATTLE_STATE.BATTLE_END)
                {
                    enemy.PlayAI();
                }
            }
        }
        // Turns the partner skill button on and closes the emote menu.
        GUIManager.GetMenu<Menu_FaceInGame>(false).US_PartnerSkillButtonEnable(true);
        GUIManager.GetMenu<Menu_EmoteSelect>(false).Close ("None");
    }
}
