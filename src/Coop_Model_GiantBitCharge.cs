/*
 * Sends the charge target of a giant-bit action as one character id. ToOperation resolves that id
 * through StageObjectManager into a GiantBitChargeOperation, and ToPacket reads the target's Id
 * back into a new packet.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(GiantBitChargeOperation), typeof(Coop_Model_GiantBitCharge.Converter))]
public class Coop_Model_GiantBitCharge : Coop_Model_OperationPacket
{
    public int ati;

    public Coop_Model_GiantBitCharge()
    {
        packet_type = PACKET_TYPE.GIANT_BIT_CHARGE;
    }
    
    public int ChargeTargetId
    {
        get { return ati; }
        set { ati = value; }
    }
    
    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var coop_packet = (packet as Coop_Model_GiantBitCharge);
            // The as IronGiant cast yields a null ChargeTarget, rather than throwing, when the
            // character found is not an IronGiant.
            var operation = new GiantBitChargeOperation()
            {
                ChargeTarget = StageObjectManager.I.GetCharacter(coop_packet.ChargeTargetId) as IronGiant,
            };
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // ChargeTarget must be set, since its Id is read right away.
            var ope = operation as GiantBitChargeOperation;
            var packet = new Coop_Model_GiantBitCharge()
            {
                ChargeTargetId = ope.ChargeTarget.Id,
            };
            return packet;
        }
    }
}
