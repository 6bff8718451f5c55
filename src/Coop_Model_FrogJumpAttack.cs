/*
 * Converts FrogJumpAttackOperation to and from a network packet that holds only the target. The
 * target is sent as its Id and resolved back through StageObjectManager when the operation is
 * rebuilt.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of FrogJumpAttackOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(FrogJumpAttackOperation), typeof(Coop_Model_FrogJumpAttack.Converter))]
public class Coop_Model_FrogJumpAttack : Coop_Model_OperationPacket
{
    public Coop_Model_FrogJumpAttack()
    {
        packet_type = PACKET_TYPE.FROG_JUMP_ATTACK;
    }

    /// <summary>
    /// -1 means no target; ToPacket writes it when Target is null.
    /// </summary>
    public int TargetId = -1;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_FrogJumpAttack)packet;
            var op = new FrogJumpAttackOperation();
            // The id is looked up among the receiver's own stage objects, so the result depends on
            // that side.
            op.Target = StageObjectManager.I.GetCharacter(obj.TargetId);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (FrogJumpAttackOperation)operation;
            var obj = new Coop_Model_FrogJumpAttack();
            obj.TargetId = ope.Target != null ? ope.Target.Id : -1;
            return obj;
        }
    }
}
