/*
 * Handles character selection with a partner. The player who is not Player1 resends INIT every
 * SEND_INIT_SECONDS until the partner has selected or a PLAYER_SELECT packet arrives. INIT packets
 * received here are only dropped. PLAYER_SELECT packets tell the lobby whether the partner
 * cancelled, completed or withdrew a selection. A partner cancel or a socket fault shows the
 * cancel dialog at most once per entry, and when its callback runs on the host the state returns
 * to INIT after two seconds.
 */
using UnityEngine;
using System.Collections;

public class State_Coop_SelectCharacter : State_Coop_Base {

    // Initメッセージを組み込む必要が出てきたので、タイマーつきの変数を追加しています。
    private bool sendInit = false;
    /// <summary>
    /// With 2 seconds, the countdown set in OnEnter first drops below zero after about 2 seconds,
    /// and INIT then goes out about every 2 seconds.
    /// </summary>
    private float SEND_INIT_SECONDS = 2.0f;
    private float nextSendTime;

    // 退出メッセージを受け取ったか（復帰制御後、パーティナー退出で３回呼ばれている箇所がみつかったため、制御のためのフラグ追加)
    private bool partnerCanceled;

    public override void OnEnter()
    {
        Singleton<ValnetixWebSocket>.I.FaultDetected += this.OnFaultDetected;
        // Reset on every entry, so a cancel during an earlier visit does not block the dialog now.
        this.partnerCanceled = false;

        if (!Singleton<CoopManager>.I.IsPlayer1)
        {
            sendInit = true;
            nextSendTime = SEND_INIT_SECONDS;
        }
    }

    public override void OnExit()
    {
        Singleton<ValnetixWebSocket>.I.FaultDetected -= this.OnFaultDetected;
        sendInit = false;
    }

    private void Update()
    {
        if (!Singleton<CoopManager>.I.IsPlayer1)
        {
            if (sendInit && !Singleton<CoopManager>.I.PartnerSelected)
            {
                if (nextSendTime < 0)
                {
                    Singleton<ValnetixWebSocket>.I.Send(new Coop_Model_Init());
                    // Adding to the leftover negative value instead of resetting keeps the average
                    // spacing at SEND_INIT_SECONDS; at -0.01 the next countdown starts at 1.99.
                    nextSendTime = nextSendTime + SEND_INIT_SECONDS;
                }

                nextSendTime -= Time.deltaTime;
            }
        }

        foreach (var packet in Singleton<CoopManager>.I.PacketReceiver.packets)
        {
            if (packet.packet_type == PACKET_TYPE.PLAYER_SELECT)
            {
                var select = packet as Coop_Model_Select;
                Singleton<CoopManager>.I.PacketReceiver.AddDeleteQueue(packet);

                this.OnSelectedPartnerCharacter(select);
                // Any select packet, complete or not, stops the INIT resends for the rest of this
                // entry.
                sendInit = false;
            }
            else if (packet.packet_type == PACKET_TYPE.INIT)
            {
                Singleton<CoopManager>.I.PacketReceiver.AddDeleteQueue(packet);
            }
        }
    }

    private void OnSelectedPartnerCharacter(Coop_Model_Select m)
    {
        if (m.PartnerCancelled)
        {
            this.OnPartnerCanceled();
            return;
        }

        if (m.SelectComplete)
        {
            // The partner's character IDs are stored only on completion; otherwise PartnerSelected
            // is cleared.
            Singleton<CoopManager>.I.PartnerSelected = true;
            Singleton<CoopManager>.I.PartnerSelectedIndexes = m.CharacterIds;
            GUIManager.GetMenu<Menu_Lobby>().OnPartnerSelectionCompleted();
        }
        else
        {
            Singleton<CoopManager>.I.PartnerSelected = false;
            GUIManager.GetMenu<Menu_Lobby>().OnPartnerSelectionCanceled();
        }

        // Runs after both the completion and the withdrawal branch, with the IDs from the packet.
        GUIManager.GetMenu<Menu_Lobby>().OnPartnerSelectionStatusUpdated(m.CharacterIds);
    }

    private void OnFaultDetected(object sender, System.EventArgs e)
    {
        this.OnPartnerCanceled();
    }

    private void OnPartnerCanceled()
    {
        if (!this.partnerCanceled)
        {
            this.partnerCanceled = true;
            GUIManager.GetMenu<Menu_Lobby>().OnPartnerCanceled(() => {
                if (Singleton<CoopManager>.I.IsHost())
                {
                    // NOTE: ここでボタン押下に応じて進んでいないことの確認と、
                    //       ボタン押下後ステート移っているかを1フレームの差はあっても、
                    //       どちらが先に行われるか保証していないフローであったため、2秒間もたせています。
                    this.StartCoroutine("ChangeCoopStateInit");
                }
            });
        }
    }

    /// <summary>
    /// Started by its name as a string, so renaming this method would silently break the return to
    /// INIT.
    /// </summary>
    IEnumerator ChangeCoopStateInit()
    {
        yield return new WaitForSeconds(2f);
        Singleton<CoopManager>.I.Change(COOP_STATE.INIT);
    }
}
