/*
 * Carries the attack target of a giant-bit magic action as a character id, converting it to and
 * from GiantBitMagicOperation through the nested Converter.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(GiantBitMagicOperation), typeof(Coop_Model_GiantBitMagic.Converter))]
public class Coop_Model_GiantBitMagic : Coop_Model_OperationPacket
{
    public int ati;

    public Coop_Model_GiantBitMagic()
    {
        packet_type = PACKET_TYPE.GIANT_BIT_MAGIC;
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
            // Unlike the charge and discharge packets, this stores the looked-up character as is,
            // with no IronGiant cast, so any kind of character can be the target.
            var coop_packet = (packet as Coop_Model_GiantBitMagic);
            var operation = new GiantBitMagicOperation()
            {
                AttackTarget = StageObjectManager.I.GetCharacter(coop_packet.AttackTargetId),
            };
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // Id is read from AttackTarget, so it must be set.
            var ope = operation as GiantBitMagicOperation;
            var packet = new Coop_Model_GiantBitMagic()
            {
                AttackTargetId = ope.AttackTarget.Id,
            };
            return packet;
        }
    }
}
