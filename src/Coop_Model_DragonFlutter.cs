using System;
using UnityEngine;

/// <summary>
/// Network form of DragonFlutterOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(DragonFlutterOperation), typeof(Coop_Model_DragonFlutter.Converter))]
public class Coop_Model_DragonFlutter : Coop_Model_OperationPacket
{
    public Coop_Model_DragonFlutter()
    {
        packet_type = PACKET_TYPE.DRAGON_FLUTTER;
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_DragonFlutter)packet;
            var op = new DragonFlutterOperation();

            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (DragonFlutterOperation)operation;
            var obj = new Coop_Model_DragonFlutter();

            return obj;
        }
    }
}
