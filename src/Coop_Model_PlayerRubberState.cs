/*
 * Moves a player's rubber state change to and from its network packet. RubberState, Direction and
 * Power are copied field for field both ways, with no character id or lookup involved.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of PlayerRubberStateOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(PlayerRubberStateOperation), typeof(Coop_Model_PlayerRubberState.Converter))]
public class Coop_Model_PlayerRubberState : Coop_Model_OperationPacket
{
    public Coop_Model_PlayerRubberState()
    {
        packet_type = PACKET_TYPE.PLAYER_RUBBER_STATE;
    }

    /// <summary>
    /// An enum value copied as is; a value outside the RUBBER_STATE members still passes through
    /// both converters untouched.
    /// </summary>
    public RUBBER_STATE RubberState;
    public Vector3 Direction;
    public float Power;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_PlayerRubberState)packet;
            var op = new PlayerRubberStateOperation();
            op.RubberState = obj.RubberState;
            op.Direction = obj.Direction;
            op.Power = obj.Power;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // Casts directly, so only a PlayerRubberStateOperation may be handed to this
            // converter.
            var ope = (PlayerRubberStateOperation)operation;
            var obj = new Coop_Model_PlayerRubberState();
            obj.RubberState = ope.RubberState;
            obj.Direction = ope.Direction;
            obj.Power = ope.Power;
            return obj;
        }
    }
}
