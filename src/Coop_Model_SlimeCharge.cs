/*
 * Moves a slime's charge between its operation form and a network packet by copying TargetPoint
 * both ways through the property backed by tp.
 */
using System;
using UnityEngine;

/// <summary>
/// Carries the point a slime charges to.
/// </summary>
[OperationPacketAttribute(typeof(SlimeChargeOperation), typeof(Coop_Model_SlimeCharge.Converter))]
public class Coop_Model_SlimeCharge : Coop_Model_OperationPacket
{
    public Coop_Model_SlimeCharge()
    {
        packet_type = PACKET_TYPE.SLIME_CHARGE;
    }

    /// <summary>
    /// TargetPoint only reads and writes tp, so both always hold the same point. Vector3 is a
    /// struct, so the point is copied by value.
    /// </summary>
    public Vector3 tp;
    public Vector3 TargetPoint
    {
        get { return this.tp; }
        set { this.tp = value; }
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_SlimeCharge)packet;
            var op = new SlimeChargeOperation();
            op.TargetPoint = obj.TargetPoint;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (SlimeChargeOperation)operation;
            var obj = new Coop_Model_SlimeCharge();
            obj.TargetPoint = ope.TargetPoint;
            return obj;
        }
    }
}
