/// <summary>
/// Packet kind POSION; it carries only the shared header.
/// </summary>
public class Coop_Model_Poison : Coop_Model_Base
{
    public Coop_Model_Poison()
    {
        packet_type = PACKET_TYPE.POSION;
    }
}
