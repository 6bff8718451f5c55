/*
 * Carries a mimic attack's target as a character id in at, converted to a character through
 * StageObjectManager on receipt and back to its Id when sending.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(MimicAttackOperation), typeof(Coop_Model_MimicAttack.Converter))]
public class Coop_Model_MimicAttack : Coop_Model_OperationPacket
{
    public int at;

    public Coop_Model_MimicAttack()
    {
        packet_type = PACKET_TYPE.MIMIC_ATTACK;
    }
    
    public int AttackTargetId
    {
        get { return at; }
        set { at = value; }
    }
    
    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // If the packet is of another type, the as cast returns null and the AttackTargetId
            // read throws.
            var coop_packet = (packet as Coop_Model_MimicAttack);
            var operation = new MimicAttackOperation()
            {
                AttackTarget = StageObjectManager.I.GetCharacter(coop_packet.AttackTargetId),
            };
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // The operation's AttackTarget must be set.
            var ope = operation as MimicAttackOperation;
            var packet = new Coop_Model_MimicAttack()
            {
                AttackTargetId = ope.AttackTarget.Id,
            };
            return packet;
        }
    }
}
