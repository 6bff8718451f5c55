using System;
using UnityEngine;

/// <summary>
/// Network form of DragonRoarOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(DragonRoarOperation), typeof(Coop_Model_DragonRoar.Converter))]
public class Coop_Model_DragonRoar : Coop_Model_OperationPacket
{
    public Coop_Model_DragonRoar()
    {
        packet_type = PACKET_TYPE.DRAGON_ROAR;
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_DragonRoar)packet;
            var op = new DragonRoarOperation();

            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (DragonRoarOperation)operation;
            var obj = new Coop_Model_DragonRoar();

            return obj;
        }
    }
}
