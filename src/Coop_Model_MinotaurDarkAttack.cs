/*
 * Carries a minotaur dark attack's target as a character id in ati. The converter maps it to and
 * from the operation's lowercase target member, resolving the id through StageObjectManager on
 * receipt.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(MinotaurDarkAttackOperation), typeof(Coop_Model_MinotaurDarkAttack.Converter))]
public class Coop_Model_MinotaurDarkAttack : Coop_Model_OperationPacket
{
    public int ati;

    public Coop_Model_MinotaurDarkAttack()
    {
        packet_type = PACKET_TYPE.MINOTAUR_DARK_ATTACK;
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
            // The packet must be this type, or the as cast gives null and reading AttackTargetId
            // throws.
            var coop_packet = (packet as Coop_Model_MinotaurDarkAttack);
            var operation = new MinotaurDarkAttackOperation()
            {
                target = StageObjectManager.I.GetCharacter(coop_packet.AttackTargetId),
            };
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // target must be set, since its Id is read.
            var ope = operation as MinotaurDarkAttackOperation;
            var packet = new Coop_Model_MinotaurDarkAttack()
            {
                AttackTargetId = ope.target.Id,
            };
            return packet;
        }
    }
}
