/*
 * Carries a beam's attack target as a character id in at. The packet property AttackTarget is an
 * int id, while the operation's AttackTarget is the character that ToOperation looks up through
 * StageObjectManager.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(IronGiantBeamOperation), typeof(Coop_Model_IronGiantBeam.Converter))]
public class Coop_Model_IronGiantBeam : Coop_Model_OperationPacket
{
    public int at;

    public Coop_Model_IronGiantBeam()
    {
        packet_type = PACKET_TYPE.IRON_GIANT_BEAM;
    }
    
    public int AttackTarget
    {
        get { return at; }
        set { at = value; }
    }
    
    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // A packet of another type leaves coop_packet null here.
            var coop_packet = (packet as Coop_Model_IronGiantBeam);
            var operation = new IronGiantBeamOperation()
            {
                AttackTarget = StageObjectManager.I.GetCharacter(coop_packet.AttackTarget),
            };
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // ToPacket needs an operation with AttackTarget set, since its Id is read.
            var ope = operation as IronGiantBeamOperation;
            var packet = new Coop_Model_IronGiantBeam()
            {
                AttackTarget = ope.AttackTarget.Id,
            };
            return packet;
        }
    }
}
