/*
 * Converts a ballista strong shot to and from its packet. The target stage object is sent as its
 * integer Id in tgt and looked up again through StageObjectManager on receipt.
 */
using System;
using UnityEngine;

[OperationPacket(
    typeof(BallistaStrongShotOperation), 
    typeof(BallistaStrongShotPacket.Converter))]
public class BallistaStrongShotPacket : Coop_Model_OperationPacket
{
    public int tgt;

    public BallistaStrongShotPacket()
    {
        packet_type = PACKET_TYPE.BALLISTA_STRONG_SHOT;
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var castedPacket = (BallistaStrongShotPacket)packet;
            var operation = new BallistaStrongShotOperation();
            // Requires StageObjectManager.I to be set when this runs.
            operation.Target = StageObjectManager.I.GetStageObject(castedPacket.tgt);
            return operation;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var castedOperation = (BallistaStrongShotOperation)operation;
            var packet = new BallistaStrongShotPacket();
            // Target must be non-null here, or reading Id throws NullReferenceException.
            packet.tgt = castedOperation.Target.Id;
            return packet;
        }
    }
}
