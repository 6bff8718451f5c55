/*
 * Converts the wolf's bite move operation to a packet and back by copying one target point; no
 * character lookup is involved.
 */
using System;
using UnityEngine;

/// <summary>
/// Carries the point the black wolf moves to before a bite.
/// </summary>
[OperationPacketAttribute(typeof(WolfBiteMoveOperation), typeof(Coop_Model_WolfBiteMove.Converter))]
public class Coop_Model_WolfBiteMove : Coop_Model_OperationPacket
{
    public Coop_Model_WolfBiteMove()
    {
        packet_type = PACKET_TYPE.WOLF_BITE_MOVE;
    }

    public Vector3 tp;
    /// <summary>
    /// Wraps tp; since Vector3 is a struct, every get and every set copies the value.
    /// </summary>
    public Vector3 TargetPoint
    {
        get { return this.tp; }
        set { this.tp = value; }
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_WolfBiteMove)packet;
            var op = new WolfBiteMoveOperation();
            // The returned operation holds its own copy of the point, independent of the packet.
            op.TargetPoint = obj.TargetPoint;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (WolfBiteMoveOperation)operation;
            var obj = new Coop_Model_WolfBiteMove();
            obj.TargetPoint = ope.TargetPoint;
            return obj;
        }
    }
}
