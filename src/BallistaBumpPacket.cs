/*
 * Converts a ballista bump between BallistaBumpOperation and a wire packet. The OperationPacket
 * attribute pairs the two types with Converter, which copies TargetPoint into tp and back.
 */
using System;
using UnityEngine;

[OperationPacket(
    typeof(BallistaBumpOperation), 
    typeof(BallistaBumpPacket.Converter))]
public class BallistaBumpPacket : Coop_Model_OperationPacket
{
    public Vector3 tp;

    public BallistaBumpPacket()
    {
        packet_type = PACKET_TYPE.BALLISTA_BUMP;
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // This is a direct cast, so passing any other packet class throws
            // InvalidCastException.
            var castedPacket = (BallistaBumpPacket)packet;
            var operation = new BallistaBumpOperation();
            operation.TargetPoint = castedPacket.tp;
            return operation;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var castedOperation = (BallistaBumpOperation)operation;
            var packet = new BallistaBumpPacket();
            packet.tp = castedOperation.TargetPoint;
            return packet;
        }
    }
}
