/// <summary>
/// Packet kind PLAYER_START_ATTACK; it carries only the shared header.
/// </summary>
public class Coop_Model_PlayerStartAttack : Coop_Model_Base
{
    public Coop_Model_PlayerStartAttack()
    {
        packet_type = PACKET_TYPE.PLAYER_START_ATTACK;
    }
}
