/*
 * Moves a player's knock-back rebound to and from its network packet by copying NewDirection,
 * NewSpeed, Duration and ReboundsBackward field for field in each direction. The constructor marks
 * the packet PACKET_TYPE.PLAYER_START_KNOCK_BACK_REBOUND, and the attribute ties it to
 * PlayerStartKnockBackReboundOperation and this converter.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of PlayerStartKnockBackReboundOperation.
/// </summary>
[OperationPacketAttribute(typeof(PlayerStartKnockBackReboundOperation), typeof(Coop_Model_PlayerStartKnockBackRebound.Converter))]
public class Coop_Model_PlayerStartKnockBackRebound : Coop_Model_OperationPacket
{
    public Coop_Model_PlayerStartKnockBackRebound()
    {
        packet_type = PACKET_TYPE.PLAYER_START_KNOCK_BACK_REBOUND;
    }

    public Vector3 NewDirection;
    public float NewSpeed;
    /// <summary>
    /// Sits where the other rebound packets carry Distance. It is copied without any range check,
    /// so zero or negative values reach the operation as sent.
    /// </summary>
    public float Duration;
    public bool ReboundsBackward;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_PlayerStartKnockBackRebound)packet;
            var op = new PlayerStartKnockBackReboundOperation();
            op.NewDirection = obj.NewDirection;
            op.NewSpeed = obj.NewSpeed;
            op.Duration = obj.Duration;
            op.ReboundsBackward = obj.ReboundsBackward;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (PlayerStartKnockBackReboundOperation)operation;
            var obj = new Coop_Model_PlayerStartKnockBackRebound();
            obj.NewDirection = ope.NewDirection;
            obj.NewSpeed = ope.NewSpeed;
            obj.Duration = ope.Duration;
            obj.ReboundsBackward = ope.ReboundsBackward;
            return obj;
        }
    }
}
