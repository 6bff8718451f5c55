/// <summary>
/// Converts in both directions between Operation and the co-op operation packet.
/// </summary>
public interface IOperationPacketConverter
{
    Operation ToOperation(
        Coop_Model_OperationPacket packet
        );

    Coop_Model_OperationPacket ToPacket(
        Operation operation
        );
}
