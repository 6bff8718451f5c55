/// <summary>
/// Packet kind PLAYER_ADD_COMBO_COUNT; it carries only the shared header.
/// </summary>
public class Coop_Model_PlayerAddComboCount : Coop_Model_Base
{
    public Coop_Model_PlayerAddComboCount()
    {
        packet_type = PACKET_TYPE.PLAYER_ADD_COMBO_COUNT;
    }
}
