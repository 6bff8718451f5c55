/*
 * Converts the undead knight's attack between operation and packet. Only the target character's Id
 * is sent, and the receiver resolves it back to a character through StageObjectManager.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of UndeadKnightAttackOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(UndeadKnightAttackOperation), typeof(Coop_Model_UndeadKnightAttack.Converter))]
public class Coop_Model_UndeadKnightAttack : Coop_Model_OperationPacket
{
    public Coop_Model_UndeadKnightAttack()
    {
        packet_type = PACKET_TYPE.UNDEAD_KNIGHT_ATTACK;
    }

    /// <summary>
    /// -1 marks no target: ToPacket writes it when AttackTarget is null, and it is also the value
    /// of a freshly built packet.
    /// </summary>
    public int AttackTargetId = -1;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_UndeadKnightAttack)packet;
            var op = new UndeadKnightAttackOperation();
            // The character is looked up by Id at conversion time, so the result reflects the
            // stage objects present at that moment.
            op.AttackTarget = StageObjectManager.I.GetCharacter(obj.AttackTargetId);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (UndeadKnightAttackOperation)operation;
            var obj = new Coop_Model_UndeadKnightAttack();
            obj.AttackTargetId = ope.AttackTarget != null ? ope.AttackTarget.Id : -1;
            return obj;
        }
    }
}
