using System;
using UnityEngine;

/// <summary>
/// Network form of DragonFlyingDownOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(DragonFlyingDownOperation), typeof(Coop_Model_DragonFlyingDown.Converter))]
public class Coop_Model_DragonFlyingDown : Coop_Model_OperationPacket
{
    public Coop_Model_DragonFlyingDown()
    {
        packet_type = PACKET_TYPE.DRAGON_FLYING_DOWN;
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_DragonFlyingDown)packet;
            var op = new DragonFlyingDownOperation();

            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (DragonFlyingDownOperation)operation;
            var obj = new Coop_Model_DragonFlyingDown();

            return obj;
        }
    }
}
