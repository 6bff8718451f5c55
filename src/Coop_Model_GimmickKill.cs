/*
 * Carries only an attacker id for GimmickKillOperation; the converter swaps between that id and
 * the character StageObjectManager returns for it.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(GimmickKillOperation), typeof(Coop_Model_GimmickKill.Converter))]
public class Coop_Model_GimmickKill : Coop_Model_OperationPacket
{
    /// <summary>
    /// Backs attacker_id; it is the only field this class adds.
    /// </summary>
    public int ai;

    public Coop_Model_GimmickKill()
    {
        packet_type = PACKET_TYPE.GIMMICK_KILL;
    }

    public int attacker_id
    {
        get { return ai;}
        set { ai = value;}
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // A packet of any other type makes the as cast return null, and reading attacker_id
            // then throws.
            var coop_packet = (packet as Coop_Model_GimmickKill);
            var operation = new GimmickKillOperation()
            {
                attacker = StageObjectManager.I.GetCharacter(coop_packet.attacker_id)
            };
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = operation as GimmickKillOperation;
            var packet = new Coop_Model_GimmickKill()
            {
                attacker_id = ope.attacker.Id
            };
            return packet;
        }
    }
}
