/*
 * Carries a sword attack's target as a character id in ta, exposed as Target. ToOperation resolves
 * it through StageObjectManager into the operation's AttackTarget, and ToPacket takes that
 * character's Id.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(IronGiantSwordOperation), typeof(Coop_Model_IronGiantSword.Converter))]
public class Coop_Model_IronGiantSword : Coop_Model_OperationPacket
{
    public int ta;

    public Coop_Model_IronGiantSword()
    {
        packet_type = PACKET_TYPE.IRON_GIANT_SWORD;
    }
    
    public int Target
    {
        get { return ta; }
        set { ta = value; }
    }
    
    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // The packet must be a Coop_Model_IronGiantSword; another type gives null here and the
            // Target read throws.
            var coop_packet = (packet as Coop_Model_IronGiantSword);
            var operation = new IronGiantSwordOperation()
            {
                AttackTarget = StageObjectManager.I.GetCharacter(coop_packet.Target),
            };
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // AttackTarget must be set before this runs.
            var ope = operation as IronGiantSwordOperation;
            var packet = new Coop_Model_IronGiantSword()
            {
                Target = ope.AttackTarget.Id,
            };
            return packet;
        }
    }
}
