/// <summary>
/// Exchanges a player on the field for a reserve one: the reserve takes the other's place, facing
/// and turn, and the other leaves the field (its object is hidden, which makes it a reserve; a fallen
/// one no longer waits for its exchange). In co-op each user's main and sub player pair up, and the
/// exchange is sent to the other side.
/// </summary>
public class ChangeCharacterUtility
{
	private BattleManager _battle;

	public void Init(BattleManager battle)
	{
		_battle = battle;
	}

	/// <summary>
	/// The partner of a co-op player: the sub player for a main one and the other way round.
	/// </summary>
	public int GetReservePlayerIdForCoop(int fromId)
	{
		switch ((CoopManager.CHARACTER_INDEX)fromId)
		{
			case CoopManager.CHARACTER_INDEX.HOST_MAIN: return (int)CoopManager.CHARACTER_INDEX.HOST_SUB;
			case CoopManager.CHARACTER_INDEX.HOST_SUB: return (int)CoopManager.CHARACTER_INDEX.HOST_MAIN;
			case CoopManager.CHARACTER_INDEX.GUEST_MAIN: return (int)CoopManager.CHARACTER_INDEX.GUEST_SUB;
			default: return (int)CoopManager.CHARACTER_INDEX.GUEST_MAIN;
		}
	}

	public Coop_Model_ChangePlayer CreatePacket(int fromId, int toId)
	{
		return new Coop_Model_ChangePlayer { packet_type = PACKET_TYPE.PLAYER_CHANGE, dest_object_id = (int)Coop_Model_Base.DEST_OBJECT_ID.COOP_MANAGER_ID, turn_no = _battle.TurnNo, fromPlayerId = fromId, toPlayerId = toId };
	}

	public void Change(int fromId, int toId, bool sendPacket = true)
	{
		var from = _battle.StageObjectManager.GetPlayer(fromId);
		var to = _battle.StageObjectManager.GetPlayer(toId);

		to.CacheTrans.position = from.CacheTrans.position;
		to.CacheTrans.rotation = from.CacheTrans.rotation;
		from.gameObject.SetActive(false);
		to.gameObject.SetActive(true);
		_battle.CurrentDiePlayerList.Remove(from);

		// A fallen player's replacement takes its active place too until the turn order is set again (a rescuer's
		// appearance shows and follows the active player); the partner's echo of an exchange (no packet sent) leaves it.
		if (_battle.ActivePlayerId == fromId || (sendPacket && from.IsDead))
		{
			_battle.ActivePlayerId = toId;
		}

		if (sendPacket && Singleton<CoopManager>.I.IsCoop)
		{
			Singleton<ValnetixWebSocket>.I.Send(CreatePacket(fromId, toId));
		}
	}
}
