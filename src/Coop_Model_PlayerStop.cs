/// <summary>
/// Network form of PlayerStopOperation; it carries only the shared header.
/// </summary>
[OperationPacketAttribute(typeof(PlayerStopOperation), typeof(HeaderOnlyPacketConverter<PlayerStopOperation, Coop_Model_PlayerStop>))]
public class Coop_Model_PlayerStop : Coop_Model_OperationPacket
{
    public Coop_Model_PlayerStop()
    {
        packet_type = PACKET_TYPE.PLAYER_STOP;
    }
}
