/// <summary>
/// Builds packets of a given model type with the type code, the current turn from BattleManager.I,
/// and the destination already set. The coop-manager variant fixes the destination to
/// COOP_MANAGER_ID.
/// </summary>
public static class PacketUtils
{
    public static T CreatePacket<T>(PACKET_TYPE packetType, int destinationId)
        where T : Coop_Model_Base, new()
    {
        var packet = new T();
        packet.packet_type = packetType;
        packet.turn_no = BattleManager.I.TurnNo;
        packet.dest_object_id = destinationId;

        return packet;
    }

    public static T CreatePacketAddressedToCoopManager<T>(PACKET_TYPE packetType)
        where T : Coop_Model_Base, new()
    {
        return CreatePacket<T>(packetType, (int)Coop_Model_Base.DEST_OBJECT_ID.COOP_MANAGER_ID);
    }
}
