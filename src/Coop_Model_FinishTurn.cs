using System;
using UnityEngine;

/// <summary>
/// Network form of FinishTurnOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(FinishTurnOperation), typeof(Coop_Model_FinishTurn.Converter))]
public class Coop_Model_FinishTurn : Coop_Model_OperationPacket
{
    public Coop_Model_FinishTurn()
    {
        packet_type = PACKET_TYPE.FINISH_TURN;
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_FinishTurn)packet;
            var op = new FinishTurnOperation();

            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (FinishTurnOperation)operation;
            var obj = new Coop_Model_FinishTurn();

            return obj;
        }
    }
}
