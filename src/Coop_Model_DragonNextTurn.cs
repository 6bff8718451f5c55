using System;
using UnityEngine;

/// <summary>
/// Network form of DragonNextTurnOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(DragonNextTurnOperation), typeof(Coop_Model_DragonNextTurn.Converter))]
public class Coop_Model_DragonNextTurn : Coop_Model_OperationPacket
{
    public Coop_Model_DragonNextTurn()
    {
        packet_type = PACKET_TYPE.DRAGON_NEXT_TURN;
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_DragonNextTurn)packet;
            var op = new DragonNextTurnOperation();

            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (DragonNextTurnOperation)operation;
            var obj = new Coop_Model_DragonNextTurn();

            return obj;
        }
    }
}
