/// <summary>
/// Packet kind PLAYER_CHANGE_MOVE; it carries only the shared header.
/// </summary>
public class Coop_Model_PlayerChangeMove : Coop_Model_Base
{
    public Coop_Model_PlayerChangeMove()
    {
        packet_type = PACKET_TYPE.PLAYER_CHANGE_MOVE;
    }
}
