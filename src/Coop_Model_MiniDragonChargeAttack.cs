/*
 * Carries a mini dragon charge attack's target as a character id in ati. ToOperation resolves the
 * id through StageObjectManager into AttackTarget, and ToPacket writes that character's Id back.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(MiniDragonChargeAttackOperation), typeof(Coop_Model_MiniDragonChargeAttack.Converter))]
public class Coop_Model_MiniDragonChargeAttack : Coop_Model_OperationPacket
{
    public int ati;

    public Coop_Model_MiniDragonChargeAttack()
    {
        packet_type = PACKET_TYPE.MINI_DRAGON_CHARGE_ATTACK;
    }
    
    public int AttackTargetId
    {
        get { return ati; }
        set { ati = value; }
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // The packet must be this type; with any other, the as cast gives null and the
            // AttackTargetId read throws.
            var coop_packet = (packet as Coop_Model_MiniDragonChargeAttack);
            var operation = new MiniDragonChargeAttackOperation()
            {
                AttackTarget = StageObjectManager.I.GetCharacter(coop_packet.AttackTargetId),
            };
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // AttackTarget must be non-null for Id to be read.
            var ope = operation as MiniDragonChargeAttackOperation;
            var packet = new Coop_Model_MiniDragonChargeAttack()
            {
                AttackTargetId = ope.AttackTarget.Id,
            };
            return packet;
        }
    }
}
