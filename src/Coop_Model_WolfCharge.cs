/*
 * Converts the wolf charge operation to a packet and back by passing along its array of target
 * points.
 */
using System;
using UnityEngine;

/// <summary>
/// Carries the points of the black wolf's charge.
/// </summary>
[OperationPacketAttribute(typeof(WolfChargeOperation), typeof(Coop_Model_WolfCharge.Converter))]
public class Coop_Model_WolfCharge : Coop_Model_OperationPacket
{
    public Coop_Model_WolfCharge()
    {
        packet_type = PACKET_TYPE.WOLF_CHARGE;
    }

    /// <summary>
    /// Arrays are reference types, so both converter methods hand over the same array rather than a
    /// copy: changing an element on one side changes it on the other.
    /// </summary>
    public Vector3[] tps;
    public Vector3[] TargetPoints
    {
        get { return this.tps; }
        set { this.tps = value; }
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_WolfCharge)packet;
            var op = new WolfChargeOperation();
            // A null array passes through as null.
            op.TargetPoints = obj.TargetPoints;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (WolfChargeOperation)operation;
            var obj = new Coop_Model_WolfCharge();
            obj.TargetPoints = ope.TargetPoints;
            return obj;
        }
    }
}
