/*
 * Converts MoleGraveAttackOperation to and from a network packet whose one field is the attack
 * target's Id. The receiver turns that Id back into a character with StageObjectManager.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of MoleGraveAttackOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(MoleGraveAttackOperation), typeof(Coop_Model_MoleGraveAttack.Converter))]
public class Coop_Model_MoleGraveAttack : Coop_Model_OperationPacket
{
    public Coop_Model_MoleGraveAttack()
    {
        packet_type = PACKET_TYPE.MOLE_GRAVE_ATTACK;
    }

    /// <summary>
    /// -1 means no target, as ToPacket writes for a null AttackTarget.
    /// </summary>
    public int AttackTargetId = -1;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // This is a direct cast, so another packet type throws InvalidCastException.
            var obj = (Coop_Model_MoleGraveAttack)packet;
            var op = new MoleGraveAttackOperation();
            // The id is resolved on the receiving side against its own stage objects.
            op.AttackTarget = StageObjectManager.I.GetCharacter(obj.AttackTargetId);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (MoleGraveAttackOperation)operation;
            var obj = new Coop_Model_MoleGraveAttack();
            obj.AttackTargetId = ope.AttackTarget != null ? ope.AttackTarget.Id : -1;
            return obj;
        }
    }
}
