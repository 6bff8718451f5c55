/// <summary>
/// The user swapped the player in turn for the reserve chosen on the face menu; the swap puts the
/// battle back into its main turn.
/// </summary>
public class State_Battle_ManualExchangePlayers : State_Battle_Base
{
	public override void OnEnter()
	{
		base.OnEnter();
		Owner.ChangePlayer(Owner.ActivePlayerId, GUIManager.GetMenu<Menu_FaceInGame>(false).ActiveChangeID);
	}
}
