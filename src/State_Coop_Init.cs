/*
 * Starts co-op matching. OnEnter turns co-op on, takes the user id from the lobby model and
 * branches on ownership. The owner connects the socket, opens the lobby panel and waits, while
 * Update watches for the partner's INIT packet, stores the sender id and switches to
 * PLAYER_SELECT. The other player stores both ids, then a coroutine connects and sends INIT, and
 * after that coroutine the lobby panel opens and the state switches to PLAYER_SELECT. Packets
 * already received are cleared on the first Update after entry.
 */
using UnityEngine;
using System.Collections;

public class State_Coop_Init : State_Coop_Base {

    /// <summary>
    /// Set in OnEnter and consumed once by Update, which clears all received packets before reading
    /// any that frame.
    /// </summary>
    private bool _eraseAllPacketsOnUpdate;

    private static Logger _logger = Logging.GetLogger("root.coop-init");

    private IEnumerator SendInitMessage()
    {
        // ValnetixWebSocketの接続完了待ち受け処理を1フレームに行うとクラッシュすることがあったため、1フレーム挟みます。
        yield return null;

        Debug.Log("connecting to ValnetixWebSocket");
        Singleton<ValnetixWebSocket>.I.Connect();
        Debug.Log("Wait for ValnetixWebSocket to connect...");
        // Polls IsConnected once per frame with no time limit, so INIT is sent only after the
        // connection is up.
        while (!Singleton<ValnetixWebSocket>.I.IsConnected())
        {
            yield return null;
        }
        Debug.Log("ValnetixWebSocket connected!");
        Singleton<ValnetixWebSocket>.I.Send(new Coop_Model_Init());
    }

    public override void OnEnter()
    {
        Singleton<CoopManager>.I.IsCoop = true;

        // NOTE: 本来ここでは無くStateExitでやるべき処理ですが、
        //       確認したところStateEnterとStateExitの順番が保証されておらず、
        //       ExitでKtbWebSocketに対するSend処理とかこっちでやってるReceiveのクリアが実行されてる箇所もあったため、ここでクリアしています。
        //       EraseAllPacketsを複数回実行するListをdumpしてみたところ、メッセージ削除直後にInitMessageを受けて、ExitのClear処理で消されていました。
        _eraseAllPacketsOnUpdate = true;

        if (Singleton<DataTransferManager>.I.LobbyModel.isOwner)
        {
            // The owner has no partner yet, so ToId stays null until OnPlayer2Joined fills it from
            // the INIT packet.
            Singleton<CoopManager>.I.FromId = Singleton<DataTransferManager>.I.LobbyModel.userId.ToString();
            Singleton<CoopManager>.I.ToId = null;
            Singleton<CoopManager>.I.IsPlayer1 = true;

            // ここでKtbWebSocketに接続。
            // 対戦相手がマッチングされたら「対戦相手が見つかりました」と表示され、相手のマッチング到着を通知するためのInitメッセージが送られる。
            Singleton<ValnetixWebSocket>.I.Connect();

            GUIManager.GetMenu<Menu_Lobby>().OpenPanel("None", true);
            GUIManager.GetMenu<Menu_Lobby>().SetSNSInvitationMode(Singleton<DataTransferManager>.I.LobbyModel.withFriend);
            // ここでロビー画面に行かず、相手プレイヤーを待つ。
        }
        else
        {
            Singleton<CoopManager>.I.FromId = Singleton<DataTransferManager>.I.LobbyModel.userId.ToString();
            Singleton<CoopManager>.I.ToId = Singleton<DataTransferManager>.I.LobbyModel.partnerUserId.ToString();
            // The non-owner sets the socket's toId here before sending INIT; the owner sets it
            // later in OnPlayer2Joined.
            Singleton<ValnetixWebSocket>.I.toId = Singleton<CoopManager>.I.ToId;
            Singleton<CoopManager>.I.IsPlayer1 = false;

            // InitMessageを送る
            var coroutine = this.StartCoroutine(SendInitMessage());

            // ロビー画面に遷移
            System.Action nextAction = delegate
            {
                // 練習中ダイアログOKしてロビー画面へ行く時の表示
                GUIManager.GetMenu<Menu_Lobby>().OpenPanel("None", true);
                GUIManager.GetMenu<Menu_Lobby>().SetSNSInvitationMode(Singleton<DataTransferManager>.I.LobbyModel.withFriend);

                Singleton<CoopManager>.I.Change(COOP_STATE.PLAYER_SELECT);                
            };

            UnityUtils.InvokeAfterCoroutine(this, coroutine, nextAction);
        }

    }

    void Update()
    {
        if (_eraseAllPacketsOnUpdate)
        {
            Singleton<CoopManager>.I.PacketReceiver.EraseAllPackets();
            _eraseAllPacketsOnUpdate = false;
        }

        // Only the owner looks for INIT here; the other player moves on through nextAction
        // instead.
        if (Singleton<CoopManager>.I.IsPlayer1)
        {
            foreach (var packet in Singleton<CoopManager>.I.PacketReceiver.packets)
            {
                if (packet.packet_type == PACKET_TYPE.INIT)
                {
                    var r = packet as Coop_Model_Init;
                    // Each INIT packet is queued for deletion before it is handled.
                    Singleton<CoopManager>.I.PacketReceiver.AddDeleteQueue(packet);
                    this.OnPlayer2Joined(r);
                    Singleton<CoopManager>.I.Change(COOP_STATE.PLAYER_SELECT);
                }
            }
        }
    }

    private void OnPlayer2Joined(Coop_Model_Init init_model)
    {
        // Both the owner's ToId and the socket's toId take the INIT sender's id, matching what the
        // other player sets in OnEnter.
        this.Owner.ToId = init_model.from_user_id;
        Singleton<ValnetixWebSocket>.I.toId = init_model.from_user_id;

        // 相手プレイヤーが入った時の表示
        GUIManager.GetMenu<Menu_Lobby>().OnPartnerJoined();
    }
}
