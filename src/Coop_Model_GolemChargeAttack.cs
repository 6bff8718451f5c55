/*
 * Carries the target of a golem charge attack as a character id in at. ToOperation turns that id
 * into a character through StageObjectManager, and ToPacket reduces the operation's AttackTarget
 * back to its Id.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(GolemChargeAttackOperation), typeof(Coop_Model_GolemChargeAttack.Converter))]
public class Coop_Model_GolemChargeAttack : Coop_Model_OperationPacket
{
    public int at;

    public Coop_Model_GolemChargeAttack()
    {
        packet_type = PACKET_TYPE.GOLEM_CHARGE_ATTACK;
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
            // The packet passed in must be a Coop_Model_GolemChargeAttack, or the null from the as
            // cast makes the property read throw.
            var coop_packet = (packet as Coop_Model_GolemChargeAttack);
            var operation = new GolemChargeAttackOperation()
            {
                AttackTarget = StageObjectManager.I.GetCharacter(coop_packet.AttackTargetId),
            };
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = operation as GolemChargeAttackOperation;
            var packet = new Coop_Model_GolemChargeAttack()
            {
                AttackTargetId = ope.AttackTarget.Id,
            };
            return packet;
        }
    }
}
