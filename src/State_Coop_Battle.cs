/*
 * During the co-op battle, listens to the web socket's fault event only between OnEnter and
 * OnExit, and checks received packets every frame. A fault opens a notification whose callback
 * switches to single mode. A retire packet is queued for deletion, then a dialog closes the socket
 * and switches to single mode. An emotion packet is queued for deletion and passed to the emote
 * handler.
 */
using UnityEngine;

/// <summary>
/// Battle-phase co-op state: a socket fault or a partner retire packet both drop the game back to
/// single play; a partner's emote shows in the partner's balloon.
/// </summary>
public class State_Coop_Battle : State_Coop_Base {

    public override void OnEnter()
    {
        Singleton<ValnetixWebSocket>.I.FaultDetected += this.OnFaultDetected;
    }

    /// <summary>
    /// Removing the same method group detaches the handler added in OnEnter, so faults after exit
    /// do not open the notification.
    /// </summary>
    public override void OnExit()
    {
        Singleton<ValnetixWebSocket>.I.FaultDetected -= this.OnFaultDetected;
    }

    private void OnFaultDetected(object sender, System.EventArgs e)
    {
        GUIManager.GetMenu<Menu_FaceInGame>().OpenAINotificate(() => {
            Singleton<CoopManager>.I.ChangeSingleMode();
        });
    }

    void Update()
    {
        foreach (var packet in Singleton<CoopManager>.I.PacketReceiver.packets)
        {
            if (packet.packet_type == PACKET_TYPE.RETIRE)
            {
                var r = packet as Coop_Model_Retire;
                // The packet is queued for deletion before the dialog opens, rather than removed
                // while the packet list is being walked.
                Singleton<CoopManager>.I.PacketReceiver.AddDeleteQueue(packet);
                this.OnPartnerRetired(r);
            }
            else if (packet.packet_type == PACKET_TYPE.EMOTION)
            {
                Singleton<CoopManager>.I.PacketReceiver.AddDeleteQueue(packet);
                Singleton<PlayerEmoteHandler>.I.RecieveEmote(packet as Coop_Model_PlayerEmote);
            }
        }
    }

    private void OnPartnerRetired(Coop_Model_Retire retireModel)
    {
        GUIManager.GetMenu<Menu_ActionDialog>().OnOpenWithAction(() => {
            Singleton<ValnetixWebSocket>.I.Close();
            Singleton<CoopManager>.I.ChangeSingleMode();
        }, null, null, GameString.GetString(Message.Common_msg.COOP_PARTNER_RETIRED));
    }
}
