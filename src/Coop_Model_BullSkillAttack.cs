/*
 * Converts a BullSkillAttackOperation to and from a packet that carries a single Vector3 target
 * point. The attribute registers the nested Converter for that operation type, and both of its
 * methods copy TargetPoint straight across without any checks.
 */
using System;
using UnityEngine;

[OperationPacketAttribute(typeof(BullSkillAttackOperation), typeof(Coop_Model_BullSkillAttack.Converter))]
public class Coop_Model_BullSkillAttack : Coop_Model_OperationPacket
{
    public Coop_Model_BullSkillAttack()
    {
        packet_type = PACKET_TYPE.BULL_SKILL_ATTACK;
    }

    public Vector3 tp;
    public Vector3 TargetPoint
    {
        get { return this.tp; }
        set { this.tp = value; }
    }


    public class Converter : IOperationPacketConverter
    {
        public Converter()
        {
        }
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            Coop_Model_BullSkillAttack obj = (Coop_Model_BullSkillAttack)packet;
            BullSkillAttackOperation op = new BullSkillAttackOperation();
            // The point is copied as it is. Vector3 is a struct, so the operation gets its own
            // value rather than a shared reference.
            op.TargetPoint = obj.TargetPoint;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            BullSkillAttackOperation ope = (BullSkillAttackOperation)operation;
            Coop_Model_BullSkillAttack obj = new Coop_Model_BullSkillAttack();
            obj.TargetPoint = ope.TargetPoint;
            return obj;
        }
    }
}
