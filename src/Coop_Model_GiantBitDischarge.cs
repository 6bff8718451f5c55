/*
 * Mirrors the charge packet for discharge. The DischargeTargetId field travels in the packet,
 * ToOperation looks it up through StageObjectManager and narrows it to IronGiant, and ToPacket
 * copies the target's Id back.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(GiantBitDischargeOperation), typeof(Coop_Model_GiantBitDischarge.Converter))]
public class Coop_Model_GiantBitDischarge : Coop_Model_OperationPacket
{
    public int ati;

    public Coop_Model_GiantBitDischarge()
    {
        packet_type = PACKET_TYPE.GIANT_BIT_DISCHARGE;
    }
    
    public int DischargeTargetId
    {
        get { return ati; }
        set { ati = value; }
    }
    
    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // The incoming packet must be this type; otherwise the as cast returns null and
            // reading DischargeTargetId throws.
            var coop_packet = (packet as Coop_Model_GiantBitDischarge);
            var operation = new GiantBitDischargeOperation()
            {
                DischargeTarget = StageObjectManager.I.GetCharacter(coop_packet.DischargeTargetId) as IronGiant,
            };
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // An operation with no DischargeTarget throws here when Id is read.
            var ope = operation as GiantBitDischargeOperation;
            var packet = new Coop_Model_GiantBitDischarge()
            {
                DischargeTargetId = ope.DischargeTarget.Id,
            };
            return packet;
        }
    }
}
