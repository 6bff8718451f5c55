/// <summary>
/// Exchanges a player on the field for a reserve one: the reserve takes the other's place, facing
/// and turn, and the other leaves the field (its object is hidden, which makes it a reserve). In
/// co-op each user's main and sub player pair up, and the exchange is sent to the other side.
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
		return new Coop_Model_ChangePlayer { fromPlayerId = fromId, toPlayerId = toId };
	}

	public void Change(int fromId, int toId, bool sendPacket = true)
	{
		var from = _battle.StageObjectManager.GetPlayer(fromId);
		var to = _battle.StageObjectManager.GetPlayer(toId);

		to.CacheTrans.position = from.CacheTrans.position;
		to.CacheTrans.rotation = from.CacheTrans.rotation;
		from.gameObject.SetActive(false);
		to.gameObject.SetActive(true);

		if (_battle.ActivePlayerId == fromId)
		{
			_battle.ActivePlayerId = toId;
		}

		if (sendPacket && Singleton<CoopManager>.I.IsCoop)
		{
			Singleton<ValnetixWebSocket>.I.Send(CreatePacket(fromId, toId));
		}
	}
}
