/*
 * Carries DryardRangeAttackOperation over the network. ToPacket reduces the attack target to its
 * Id, and ToOperation looks that Id up through StageObjectManager to rebuild the target.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of DryardRangeAttackOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(DryardRangeAttackOperation), typeof(Coop_Model_DryardRangeAttack.Converter))]
public class Coop_Model_DryardRangeAttack : Coop_Model_OperationPacket
{
    public Coop_Model_DryardRangeAttack()
    {
        // The type is set in the constructor, so every packet carries it, including those built by
        // ToPacket.
        packet_type = PACKET_TYPE.DRYARD_RANGE_ATTACK;
    }

    /// <summary>
    /// Defaults to -1, the same value ToPacket writes for a null target.
    /// </summary>
    public int AttackTargetId = -1;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // This is a direct cast, so any other packet type throws InvalidCastException.
            var obj = (Coop_Model_DryardRangeAttack)packet;
            var op = new DryardRangeAttackOperation();
            op.AttackTarget = StageObjectManager.I.GetCharacter(obj.AttackTargetId);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (DryardRangeAttackOperation)operation;
            var obj = new Coop_Model_DryardRangeAttack();
            obj.AttackTargetId = ope.AttackTarget != null ? ope.AttackTarget.Id : -1;
            return obj;
        }
    }
}
