/*
 * Carries one Vector3 target point for a mimic charge, copied between the tp field and
 * MimicChargeOperation.TargetPoint with no lookup.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(MimicChargeOperation), typeof(Coop_Model_MimicCharge.Converter))]
public class Coop_Model_MimicCharge : Coop_Model_OperationPacket
{
    /// <summary>
    /// As a struct, the point is copied by value on every assignment, so packet and operation never
    /// share it.
    /// </summary>
    public Vector3 tp;

    public Coop_Model_MimicCharge()
    {
        packet_type = PACKET_TYPE.MIMIC_CHARGE;
    }
    
    public Vector3 TargetPoint
    {
        get { return tp; }
        set { tp = value; }
    }
    
    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var coop_packet = (packet as Coop_Model_MimicCharge);
            var operation = new MimicChargeOperation()
            {
                TargetPoint = coop_packet.TargetPoint,
            };
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // An operation of another type leaves ope null, and reading TargetPoint throws.
            var ope = operation as MimicChargeOperation;
            var packet = new Coop_Model_MimicCharge()
            {
                TargetPoint = ope.TargetPoint,
            };
            return packet;
        }
    }
}
