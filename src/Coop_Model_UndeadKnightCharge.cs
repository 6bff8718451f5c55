/*
 * Converts the undead knight's charge between operation and packet by copying a single target
 * point, with no lookup of characters.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of UndeadKnightChargeOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(UndeadKnightChargeOperation), typeof(Coop_Model_UndeadKnightCharge.Converter))]
public class Coop_Model_UndeadKnightCharge : Coop_Model_OperationPacket
{
    public Coop_Model_UndeadKnightCharge()
    {
        packet_type = PACKET_TYPE.UNDEAD_KNIGHT_CHARGE;
    }

    /// <summary>
    /// A Vector3 struct, copied by value in both directions, so the packet and the operation never
    /// share it.
    /// </summary>
    public Vector3 TargetPoint;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_UndeadKnightCharge)packet;
            var op = new UndeadKnightChargeOperation();
            op.TargetPoint = obj.TargetPoint;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // The cast throws InvalidCastException if any other Operation subtype is passed in.
            var ope = (UndeadKnightChargeOperation)operation;
            var obj = new Coop_Model_UndeadKnightCharge();
            obj.TargetPoint = ope.TargetPoint;
            return obj;
        }
    }
}
