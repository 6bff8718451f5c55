/*
 * Carries a queen charge's target point between clients. The attribute has
 * Initialize_Coop_Model_OperationPacket register the nested Converter for QueenChargeOperation and
 * for this packet type, so both conversion directions find it.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of QueenChargeOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(QueenChargeOperation), typeof(Coop_Model_QueenCharge.Converter))]
public class Coop_Model_QueenCharge : Coop_Model_OperationPacket
{
    public Coop_Model_QueenCharge()
    {
        packet_type = PACKET_TYPE.QUEEN_CHARGE;
    }

    public Vector3 TargetPoint;

    public class Converter : IOperationPacketConverter
    {
        /// <summary>
        /// When reached through ToOperation, the cast matches, because that method picks this
        /// converter by the packet's own runtime type.
        /// </summary>
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_QueenCharge)packet;
            var op = new QueenChargeOperation();
            op.TargetPoint = obj.TargetPoint;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (QueenChargeOperation)operation;
            var obj = new Coop_Model_QueenCharge();
            obj.TargetPoint = ope.TargetPoint;
            return obj;
        }
    }
}
