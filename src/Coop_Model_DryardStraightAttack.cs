/*
 * Moves DryardStraightAttackOperation across the network by sending only its attack target's Id.
 * ToOperation turns that Id back into a character with StageObjectManager.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of DryardStraightAttackOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(DryardStraightAttackOperation), typeof(Coop_Model_DryardStraightAttack.Converter))]
public class Coop_Model_DryardStraightAttack : Coop_Model_OperationPacket
{
    public Coop_Model_DryardStraightAttack()
    {
        packet_type = PACKET_TYPE.DRYARD_STRAIGHT_ATTACK;
    }

    /// <summary>
    /// -1 stands for no target, as ToPacket writes when AttackTarget is null.
    /// </summary>
    public int AttackTargetId = -1;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_DryardStraightAttack)packet;
            var op = new DryardStraightAttackOperation();
            // The id is resolved on the receiving side, so the rebuilt target is that side's
            // character with the same id.
            op.AttackTarget = StageObjectManager.I.GetCharacter(obj.AttackTargetId);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // This is a direct cast, so other operation types throw InvalidCastException.
            var ope = (DryardStraightAttackOperation)operation;
            var obj = new Coop_Model_DryardStraightAttack();
            obj.AttackTargetId = ope.AttackTarget != null ? ope.AttackTarget.Id : -1;
            return obj;
        }
    }
}
