/*
 * Converts FrogStickyAttackOperation to and from a network packet, copying the random seed, the
 * points array, restTurn and speedRate in both directions; no character reference is carried. Both
 * converters must list the same four fields, or one of them is lost on the round trip.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of FrogStickyAttackOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(FrogStickyAttackOperation), typeof(Coop_Model_FrogStickyAttack.Converter))]
public class Coop_Model_FrogStickyAttack : Coop_Model_OperationPacket
{
    public Coop_Model_FrogStickyAttack()
    {
        packet_type = PACKET_TYPE.FROG_STICKY_ATTACK;
    }

    public int RandomSeed;
    /// <summary>
    /// Both converters assign this array reference and never clone it, so a null array stays null.
    /// </summary>
    public Vector3[] points;
    /// <summary>
    /// restTurn and speedRate are copied as plain ints in both directions.
    /// </summary>
    public int restTurn;
    public int speedRate;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_FrogStickyAttack)packet;
            var op = new FrogStickyAttackOperation();
            op.RandomSeed = obj.RandomSeed;
            op.points = obj.points;
            op.restTurn = obj.restTurn;
            op.speedRate = obj.speedRate;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (FrogStickyAttackOperation)operation;
            var obj = new Coop_Model_FrogStickyAttack();
            obj.RandomSeed = ope.RandomSeed;
            obj.points = ope.points;
            obj.restTurn = ope.restTurn;
            obj.speedRate = ope.speedRate;
            return obj;
        }
    }
}
