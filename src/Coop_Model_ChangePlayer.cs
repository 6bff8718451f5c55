//人物変更の情報を送る
public class Coop_Model_ChangePlayer : Coop_Model_SyncPoint
{
    public int fromPlayerId {
		get { return this.fpi; }
		set { this.fpi = value; }
	}
	public int fpi;

	public int toPlayerId {
		get { return this.tpi; }
		set { this.tpi = value; }
	}
	public int tpi;

	/// <summary>
	/// Sets no packet type or destination, so a sender has to assign them, for example via
	/// PacketUtils.
	/// </summary>
	public Coop_Model_ChangePlayer()
	{
	}
}
