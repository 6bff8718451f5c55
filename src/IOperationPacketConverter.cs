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

/// <summary>
/// Converts an operation that has no fields and its packet, which carries only the shared header.
/// </summary>
public class HeaderOnlyPacketConverter<TOperation, TPacket> : IOperationPacketConverter
    where TOperation : Operation, new()
    where TPacket : Coop_Model_OperationPacket, new()
{
    public Operation ToOperation(Coop_Model_OperationPacket packet)
    {
        return new TOperation();
    }

    public Coop_Model_OperationPacket ToPacket(Operation operation)
    {
        return new TPacket();
    }
}
