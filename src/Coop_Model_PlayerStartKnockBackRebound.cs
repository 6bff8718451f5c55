/// <summary>
/// Packet kind PLAYER_START_KNOCK_BACK_REBOUND; it carries only the shared header.
/// </summary>
public class Coop_Model_PlayerStartKnockBackRebound : Coop_Model_Base
{
    public Coop_Model_PlayerStartKnockBackRebound()
    {
        packet_type = PACKET_TYPE.PLAYER_START_KNOCK_BACK_REBOUND;
    }
}
