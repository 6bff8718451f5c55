/*
 * Sends MoleScratchAttackOperation across the network. ToPacket reduces its attack target to an
 * Id, and ToOperation resolves that Id through StageObjectManager.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of MoleScratchAttackOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(MoleScratchAttackOperation), typeof(Coop_Model_MoleScratchAttack.Converter))]
public class Coop_Model_MoleScratchAttack : Coop_Model_OperationPacket
{
    public Coop_Model_MoleScratchAttack()
    {
        // The type is set in the constructor, so packets from ToPacket are tagged as well.
        packet_type = PACKET_TYPE.MOLE_SCRATCH_ATTACK;
    }

    /// <summary>
    /// Defaults to -1, the same value ToPacket writes for a null target.
    /// </summary>
    public int AttackTargetId = -1;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_MoleScratchAttack)packet;
            var op = new MoleScratchAttackOperation();
            op.AttackTarget = StageObjectManager.I.GetCharacter(obj.AttackTargetId);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // This is a direct cast, so other operation types throw InvalidCastException.
            var ope = (MoleScratchAttackOperation)operation;
            var obj = new Coop_Model_MoleScratchAttack();
            obj.AttackTargetId = ope.AttackTarget != null ? ope.AttackTarget.Id : -1;
            return obj;
        }
    }
}
