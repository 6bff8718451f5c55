/*
 * Runs the battle's main-turn step. On entry it lets the current character's ITurnMainHandler
 * components act, and every frame during co-op play it applies received all-sling skill and
 * player-change packets.
 */
using UnityEngine;

public class State_Battle_TurnMain : State_Battle_Base
{
	public State_Battle_TurnMain()
	{
	}

	public override void OnEnter()
	{
		Logging.GetLogger("root.battlemanager.turn-main").LogDebug("TurnMain: {0}", Singleton<BattleManager>.I.TurnNo);
		base.OnEnter();
		// No handlers run when there is no current character.
		if (Owner.CurrentCharacter != null)
		{
			foreach (UnityEngine.Component component in this.Owner.CurrentCharacter.GetComponents(typeof(ITurnMainHandler)))
			{
				ITurnMainHandler turnMainHandler = (ITurnMainHandler)component;
				turnMainHandler.OnTurnMain();
			}
		}
	}

    /// <summary>
    /// Unity calls Update each frame while this component is enabled, so packets are polled for as
    /// long as the main turn lasts.
    /// </summary>
    private void Update()
    {
		ProcessQueuedPackets();
	}

	private void ProcessQueuedPackets() 
	{
		if (!Singleton<CoopManager>.I.IsCoop) {
			return;
		}
		
		// Handled packets go to the receiver's delete queue instead of being removed while the
		// collection is enumerated. Packets of any other type are left untouched.
		foreach (Coop_Model_Base packet in Singleton<CoopManager>.I.PacketReceiver.packets) {
			switch (packet.packet_type) {
			case PACKET_TYPE.ALL_SLING_SKILL_BEGIN:
				// The button is made active before Finish is called on it; then the lower UI mode
				// is cleared and the skill is begun locally.
				AllSlingUI.I.LowerUI.StartButton.gameObject.SetActive(true);
				AllSlingUI.I.LowerUI.StartButton.Finish(delegate { });
				AllSlingUI.I.LowerUI.Mode = AllSlingLowerUIMode.None;
				AllSlingSkillManager.I.BeginAllSlingSkill(false);
				Singleton<CoopManager>.I.PacketReceiver.AddDeleteQueue(packet);
				break;
				
			case PACKET_TYPE.ALL_SLING_SKILL_END:
				AllSlingSkillManager.I.EndAllSlingSkill(false);
				Singleton<CoopManager>.I.PacketReceiver.AddDeleteQueue(packet);
				break;
				
			case PACKET_TYPE.PLAYER_CHANGE :
				ExchangePlayers((Coop_Model_ChangePlayer)packet);
				Singleton<CoopManager>.I.PacketReceiver.AddDeleteQueue(packet);
				break;
			}
		}
	}

	/// <summary>
	/// Applies a remote swap from fromPlayerId to toPlayerId through the owner's change utility.
	/// </summary>
	private void ExchangePlayers(Coop_Model_ChangePlayer model)
	{
		Owner.ChangeUtil.Change(model.fromPlayerId, model.toPlayerId, false);
	}
}
