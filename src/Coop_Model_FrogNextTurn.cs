using System;
using UnityEngine;

/// <summary>
/// Network form of FrogNextTurnOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(FrogNextTurnOperation), typeof(Coop_Model_FrogNextTurn.Converter))]
public class Coop_Model_FrogNextTurn : Coop_Model_OperationPacket
{
    public Coop_Model_FrogNextTurn()
    {
        packet_type = PACKET_TYPE.FROG_NEXT_TURN;
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_FrogNextTurn)packet;
            var op = new FrogNextTurnOperation();

            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (FrogNextTurnOperation)operation;
            var obj = new Coop_Model_FrogNextTurn();

            return obj;
        }
    }
}
