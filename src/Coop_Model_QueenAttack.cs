/*
 * Moves a queen's attack between its operation form and a network packet. AttackTarget is sent as
 * its Id, or -1 when it is null, and is rebuilt on the receiver with
 * StageObjectManager.I.GetCharacter.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of QueenAttackOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(QueenAttackOperation), typeof(Coop_Model_QueenAttack.Converter))]
public class Coop_Model_QueenAttack : Coop_Model_OperationPacket
{
    public Coop_Model_QueenAttack()
    {
        packet_type = PACKET_TYPE.QUEEN_ATTACK;
    }

    /// <summary>
    /// -1 is both the default and the value written for a missing target.
    /// </summary>
    public int AttackTargetId = -1;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_QueenAttack)packet;
            var op = new QueenAttackOperation();
            op.AttackTarget = StageObjectManager.I.GetCharacter(obj.AttackTargetId);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // The cast fails with InvalidCastException for any other operation type.
            var ope = (QueenAttackOperation)operation;
            var obj = new Coop_Model_QueenAttack();
            obj.AttackTargetId = ope.AttackTarget != null ? ope.AttackTarget.Id : -1;
            return obj;
        }
    }
}
