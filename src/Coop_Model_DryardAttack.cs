/*
 * Converts DryardAttackOperation to and from a network packet. Its only content is the attack
 * target, sent as its Id and resolved again through StageObjectManager on the receiver.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of DryardAttackOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(DryardAttackOperation), typeof(Coop_Model_DryardAttack.Converter))]
public class Coop_Model_DryardAttack : Coop_Model_OperationPacket
{
    public Coop_Model_DryardAttack()
    {
        packet_type = PACKET_TYPE.DRYARD_ATTACK;
    }

    /// <summary>
    /// -1 means no target; ToPacket writes it when AttackTarget is null.
    /// </summary>
    public int AttackTargetId = -1;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_DryardAttack)packet;
            var op = new DryardAttackOperation();
            // The target becomes whatever the receiver's GetCharacter returns for this id, so it
            // depends on that side's stage objects.
            op.AttackTarget = StageObjectManager.I.GetCharacter(obj.AttackTargetId);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (DryardAttackOperation)operation;
            var obj = new Coop_Model_DryardAttack();
            obj.AttackTargetId = ope.AttackTarget != null ? ope.AttackTarget.Id : -1;
            return obj;
        }
    }
}
