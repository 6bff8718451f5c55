/// <summary>
/// Packet kind PLAYER_START_COMBOLINK; it carries only the shared header.
/// </summary>
public class Coop_Model_PlayerStartComboLink : Coop_Model_Base
{
    public Coop_Model_PlayerStartComboLink()
    {
        packet_type = PACKET_TYPE.PLAYER_START_COMBOLINK;
    }
}
