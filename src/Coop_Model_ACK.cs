/// <summary>
/// Packet kind ACK; it carries only the shared header.
/// </summary>
public class Coop_Model_ACK : Coop_Model_Base
{
    public Coop_Model_ACK()
    {
        packet_type = PACKET_TYPE.ACK;
    }
}
