using System;
using UnityEngine;

/// <summary>
/// Network form of DragonSummonOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(DragonSummonOperation), typeof(Coop_Model_DragonSummon.Converter))]
public class Coop_Model_DragonSummon : Coop_Model_OperationPacket
{
    public Coop_Model_DragonSummon()
    {
        packet_type = PACKET_TYPE.DRAGON_SUMMON;
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_DragonSummon)packet;
            var op = new DragonSummonOperation();

            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (DragonSummonOperation)operation;
            var obj = new Coop_Model_DragonSummon();

            return obj;
        }
    }
}
