/*
 * Carries a dryard move's target point between clients. The attribute lets
 * Initialize_Coop_Model_OperationPacket register the nested Converter for both DryardMoveOperation
 * and this packet, and ToPacket and ToOperation then look it up by type.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of DryardMoveOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(DryardMoveOperation), typeof(Coop_Model_DryardMove.Converter))]
public class Coop_Model_DryardMove : Coop_Model_OperationPacket
{
    public Coop_Model_DryardMove()
    {
        packet_type = PACKET_TYPE.DRYARD_MOVE;
    }

    /// <summary>
    /// Vector3 is a struct, so each conversion copies the point instead of sharing it.
    /// </summary>
    public Vector3 TargetPoint;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_DryardMove)packet;
            var op = new DryardMoveOperation();
            op.TargetPoint = obj.TargetPoint;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (DryardMoveOperation)operation;
            var obj = new Coop_Model_DryardMove();
            obj.TargetPoint = ope.TargetPoint;
            return obj;
        }
    }
}
