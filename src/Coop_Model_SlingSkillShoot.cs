/*
 * Converts a sling skill shot between its operation form and its packet form by copying every shot
 * parameter across, the optional random seed included. ToPacket and ToOperation each build a fresh
 * object, so the two methods must copy the same set of fields.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of PlayerSlingSkillShootOperation.
/// </summary>
[OperationPacketAttribute(typeof(PlayerSlingSkillShootOperation), typeof(Coop_Model_SlingSkillShoot.Converter))]
public class Coop_Model_SlingSkillShoot : Coop_Model_OperationPacket
{
    public Coop_Model_SlingSkillShoot()
    {
        packet_type = PACKET_TYPE.SLING_SKILL_SHOOT;
    }

    public Vector3 StartPoint;
    public Vector3 EndPoint;
    public float Height;
    public int BounceCount;
    public float Bounciness;
    /// <summary>
    /// Nullable, so a shot that has no seed keeps that state through the round trip instead of
    /// turning into zero.
    /// </summary>
    public int? RandomSeed;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // The cast throws InvalidCastException if the packet handed in is not of this type.
            var obj = (Coop_Model_SlingSkillShoot)packet;
            var op = new PlayerSlingSkillShootOperation();
            op.StartPoint = obj.StartPoint;
            op.EndPoint = obj.EndPoint;
            op.Height = obj.Height;
            op.BounceCount = obj.BounceCount;
            op.Bounciness = obj.Bounciness;
            op.RandomSeed = obj.RandomSeed;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (PlayerSlingSkillShootOperation)operation;
            var obj = new Coop_Model_SlingSkillShoot();
            obj.StartPoint = ope.StartPoint;
            obj.EndPoint = ope.EndPoint;
            obj.Height = ope.Height;
            obj.BounceCount = ope.BounceCount;
            obj.Bounciness = ope.Bounciness;
            obj.RandomSeed = ope.RandomSeed;
            return obj;
        }
    }
}
