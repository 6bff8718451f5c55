/*
 * Moves a slime's attack between its operation form and a network packet. The target goes out as
 * its Id and comes back as a character through StageObjectManager.I.GetCharacter.
 */
using System;
using UnityEngine;

/// <summary>
/// Carries a slime's attack: only the target's id travels.
/// </summary>
[OperationPacketAttribute(typeof(SlimeAttackOperation), typeof(Coop_Model_SlimeAttack.Converter))]
public class Coop_Model_SlimeAttack : Coop_Model_OperationPacket
{
    public Coop_Model_SlimeAttack()
    {
        packet_type = PACKET_TYPE.SLIME_ATTACK;
    }

    /// <summary>
    /// There is no -1 default here, so a packet that is never filled carries 0.
    /// </summary>
    public int ti;
    public int TargetId
    {
        get { return this.ti; }
        set { this.ti = value; }
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_SlimeAttack)packet;
            var op = new SlimeAttackOperation();
            op.AttackTarget = StageObjectManager.I.GetCharacter(obj.TargetId);
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (SlimeAttackOperation)operation;
            var obj = new Coop_Model_SlimeAttack();
            // AttackTarget must be set, because its Id is read with no null check.
            obj.TargetId = ope.AttackTarget.Id;
            return obj;
        }
    }
}
