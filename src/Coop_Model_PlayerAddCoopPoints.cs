/// <summary>
/// Packet kind PLAYER_ADD_COOP_POINTS; it carries only the shared header.
/// </summary>
public class Coop_Model_PlayerAddCoopPoints : Coop_Model_Base
{
    public Coop_Model_PlayerAddCoopPoints()
    {
        packet_type = PACKET_TYPE.PLAYER_ADD_COOP_POINTS;
    }
}
