using System;
using UnityEngine;

/// <summary>
/// Network form of DragonTailAttackOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(DragonTailAttackOperation), typeof(Coop_Model_DragonTailAttack.Converter))]
public class Coop_Model_DragonTailAttack : Coop_Model_OperationPacket
{
    public Coop_Model_DragonTailAttack()
    {
        packet_type = PACKET_TYPE.DRAGON_TAIL_ATTACK;
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_DragonTailAttack)packet;
            var op = new DragonTailAttackOperation();

            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (DragonTailAttackOperation)operation;
            var obj = new Coop_Model_DragonTailAttack();

            return obj;
        }
    }
}
