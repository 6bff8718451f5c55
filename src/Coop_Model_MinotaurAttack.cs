/*
 * Carries a minotaur attack's target as a character id in ati, turned into a character through
 * StageObjectManager on receipt and reduced back to its Id when sending.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(MinotaurAttackOperation), typeof(Coop_Model_MinotaurAttack.Converter))]
public class Coop_Model_MinotaurAttack : Coop_Model_OperationPacket
{
    public int ati;

    public Coop_Model_MinotaurAttack()
    {
        packet_type = PACKET_TYPE.MINOTAUR_ATTACK;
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
            // A packet of another type gives null here, and reading AttackTargetId then throws.
            var coop_packet = (packet as Coop_Model_MinotaurAttack);
            var operation = new MinotaurAttackOperation()
            {
                AttackTarget = StageObjectManager.I.GetCharacter(coop_packet.AttackTargetId),
            };
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // The operation's AttackTarget must be set.
            var ope = operation as MinotaurAttackOperation;
            var packet = new Coop_Model_MinotaurAttack()
            {
                AttackTargetId = ope.AttackTarget.Id,
            };
            return packet;
        }
    }
}
