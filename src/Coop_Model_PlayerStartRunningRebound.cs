/// <summary>
/// Packet kind PLAYER_START_RUNNING_REBOUND; it carries only the shared header.
/// </summary>
public class Coop_Model_PlayerStartRunningRebound : Coop_Model_Base
{
    public Coop_Model_PlayerStartRunningRebound()
    {
        packet_type = PACKET_TYPE.PLAYER_START_RUNNING_REBOUND;
    }
}
