/*
 * Converts PlayerLinearSlingSkillShootOperation to and from a network packet, copying the points,
 * the target id and an optional random seed. Both sides hold TargetId as a plain id, so no
 * StageObjectManager lookup happens in either converter.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of PlayerLinearSlingSkillShootOperation: the target travels as its id, as the
/// operation holds it.
/// </summary>
[OperationPacketAttribute(typeof(PlayerLinearSlingSkillShootOperation), typeof(Coop_Model_LinearSlingSkillShoot.Converter))]
public class Coop_Model_LinearSlingSkillShoot : Coop_Model_OperationPacket
{
    public Coop_Model_LinearSlingSkillShoot()
    {
        packet_type = PACKET_TYPE.LINEAR_SLING_SKILL_SHOOT;
    }

    public Vector3[] Points;
    /// <summary>
    /// The -1 default stays only on packets built without ToPacket, which always overwrites it with
    /// the operation's TargetId.
    /// </summary>
    public int TargetId = -1;
    /// <summary>
    /// The seed is nullable, and a null seed stays null through both converters, so an absent seed
    /// is kept distinct from seed 0.
    /// </summary>
    public int? RandomSeed;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_LinearSlingSkillShoot)packet;
            var op = new PlayerLinearSlingSkillShootOperation();
            op.Points = obj.Points;
            op.TargetId = obj.TargetId;
            op.RandomSeed = obj.RandomSeed;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (PlayerLinearSlingSkillShootOperation)operation;
            var obj = new Coop_Model_LinearSlingSkillShoot();
            obj.Points = ope.Points;
            obj.TargetId = ope.TargetId;
            obj.RandomSeed = ope.RandomSeed;
            return obj;
        }
    }
}
