/*
 * Carries a damage amount and an attacker id for a gimmick damage operation. The packet keeps the
 * id in ai and the amount in the 64-bit dm. The converter resolves the id into a character through
 * StageObjectManager and copies damage across unchanged in both directions.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(GimmickDamageOperation), typeof(Coop_Model_GimmickDamage.Converter))]
public class Coop_Model_GimmickDamage : Coop_Model_OperationPacket
{
    public int ai;
    /// <summary>
    /// Held as long, so amounts past int range survive the round trip without truncation.
    /// </summary>
    public long dm;

    public Coop_Model_GimmickDamage()
    {
        packet_type = PACKET_TYPE.GIMMICK_DAMAGE;
    }
    
    public int attaker_id
    {
        get { return ai;}
        set { ai = value;}
    }
    
    public long damage
    {
        get { return dm;}
        set { dm = value;}
    }
    
    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var coop_packet = (packet as Coop_Model_GimmickDamage);
            var operation = new GimmickDamageOperation()
            {
                attacker = StageObjectManager.I.GetCharacter(coop_packet.attaker_id),
                damage = coop_packet.damage
            };
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // The attacker must be set, since its Id is read.
            var ope = operation as GimmickDamageOperation;
            var packet = new Coop_Model_GimmickDamage()
            {
                attaker_id = ope.attacker.Id,
                damage = ope.damage,
            };
            return packet;
        }
    }
}
