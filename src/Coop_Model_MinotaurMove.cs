/*
 * Converts MinotaurMoveOperation to and from a network packet carrying a single TargetPoint
 * position; no character reference is carried.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of MinotaurMoveOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(MinotaurMoveOperation), typeof(Coop_Model_MinotaurMove.Converter))]
public class Coop_Model_MinotaurMove : Coop_Model_OperationPacket
{
    public Coop_Model_MinotaurMove()
    {
        packet_type = PACKET_TYPE.MINOTAUR_MOVE;
    }

    /// <summary>
    /// Vector3 is a struct, so each converter copies the point by value.
    /// </summary>
    public Vector3 TargetPoint;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // This is a direct cast, so other packet types throw InvalidCastException.
            var obj = (Coop_Model_MinotaurMove)packet;
            var op = new MinotaurMoveOperation();
            op.TargetPoint = obj.TargetPoint;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (MinotaurMoveOperation)operation;
            var obj = new Coop_Model_MinotaurMove();
            obj.TargetPoint = ope.TargetPoint;
            return obj;
        }
    }
}
