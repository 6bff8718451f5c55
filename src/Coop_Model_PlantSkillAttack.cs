/*
 * Moves a plant skill attack between its operation form and a network packet. The nearest target
 * goes out as its Id, or -1 when NearestTarget is null, and comes back through
 * StageObjectManager.I.GetCharacter on the receiver. InRange is copied as is.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of PlantSkillAttackOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(PlantSkillAttackOperation), typeof(Coop_Model_PlantSkillAttack.Converter))]
public class Coop_Model_PlantSkillAttack : Coop_Model_OperationPacket
{
    public Coop_Model_PlantSkillAttack()
    {
        packet_type = PACKET_TYPE.PLANT_SKILL_ATTACK;
    }

    /// <summary>
    /// -1 is also the value ToPacket writes when there is no nearest target, so a fresh packet and
    /// an empty one carry the same id.
    /// </summary>
    public int NearestTargetId = -1;
    public bool InRange;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_PlantSkillAttack)packet;
            var op = new PlantSkillAttackOperation();
            op.NearestTarget = StageObjectManager.I.GetCharacter(obj.NearestTargetId);
            op.InRange = obj.InRange;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (PlantSkillAttackOperation)operation;
            var obj = new Coop_Model_PlantSkillAttack();
            obj.NearestTargetId = ope.NearestTarget != null ? ope.NearestTarget.Id : -1;
            obj.InRange = ope.InRange;
            return obj;
        }
    }
}
