/*
 * Converts a BatMoveOperation to and from a packet carrying one Vector3 target point. The
 * attribute links the operation type to the nested Converter, and both directions copy TargetPoint
 * across unchanged, with no lookup or validation.
 */
using System;
using UnityEngine;

[OperationPacketAttribute(typeof(BatMoveOperation), typeof(Coop_Model_BatMove.Converter))]
public class Coop_Model_BatMove : Coop_Model_OperationPacket
{
    public Coop_Model_BatMove()
    {
        // Each packet class sets its own PACKET_TYPE in the constructor, so a Converter only has
        // to create one.
        packet_type = PACKET_TYPE.BAT_MOVE;
    }

    public Vector3 tp;
    public Vector3 TargetPoint
    {
        get { return this.tp; }
        set { this.tp = value; }
    }

    public class Converter : IOperationPacketConverter
    {
        public Converter()
        {
        }
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            Coop_Model_BatMove obj = (Coop_Model_BatMove)packet;
            BatMoveOperation op = new BatMoveOperation();
            op.TargetPoint = obj.TargetPoint;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            BatMoveOperation ope = (BatMoveOperation)operation;
            Coop_Model_BatMove obj = new Coop_Model_BatMove();
            obj.TargetPoint = ope.TargetPoint;
            return obj;
        }
    }
}
