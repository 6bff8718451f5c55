using System;
using UnityEngine;

/// <summary>
/// Network form of MinotaurRageOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(MinotaurRageOperation), typeof(Coop_Model_MinotaurRage.Converter))]
public class Coop_Model_MinotaurRage : Coop_Model_OperationPacket
{
    public Coop_Model_MinotaurRage()
    {
        packet_type = PACKET_TYPE.MINOTAUR_RAGE;
    }

    public bool rage;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_MinotaurRage)packet;
            var op = new MinotaurRageOperation();
            op.rage = obj.rage;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (MinotaurRageOperation)operation;
            var obj = new Coop_Model_MinotaurRage();
            obj.rage = ope.rage;
            return obj;
        }
    }
}
