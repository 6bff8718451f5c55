/// <summary>
/// Decides per Coop_Model_OperationPacket by returning a bool.
/// </summary>
public interface IOperationPacketFilter
{
    bool FilterPacket(
        Coop_Model_OperationPacket packet
        );
}
