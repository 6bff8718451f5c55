/*
 * Moves a player movement change to and from its network packet by copying SpeedRate and MoveDir
 * unchanged in each direction.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of PlayerChangeMoveOperation.
/// </summary>
[OperationPacketAttribute(typeof(PlayerChangeMoveOperation), typeof(Coop_Model_PlayerChangeMove.Converter))]
public class Coop_Model_PlayerChangeMove : Coop_Model_OperationPacket
{
    public Coop_Model_PlayerChangeMove()
    {
        packet_type = PACKET_TYPE.PLAYER_CHANGE_MOVE;
    }

    /// <summary>
    /// Copied straight across with no range check.
    /// </summary>
    public float SpeedRate;
    /// <summary>
    /// Sent as given: the converters neither normalise it nor tie it to SpeedRate, so the sender
    /// decides its length.
    /// </summary>
    public Vector3 MoveDir;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_PlayerChangeMove)packet;
            var op = new PlayerChangeMoveOperation();
            op.SpeedRate = obj.SpeedRate;
            op.MoveDir = obj.MoveDir;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (PlayerChangeMoveOperation)operation;
            var obj = new Coop_Model_PlayerChangeMove();
            obj.SpeedRate = ope.SpeedRate;
            obj.MoveDir = ope.MoveDir;
            return obj;
        }
    }
}
