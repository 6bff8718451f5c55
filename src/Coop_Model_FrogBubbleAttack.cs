/*
 * Converts FrogBubbleAttackOperation to and from a network packet, copying the random seed and the
 * points array in both directions; no character reference is carried.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of FrogBubbleAttackOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(FrogBubbleAttackOperation), typeof(Coop_Model_FrogBubbleAttack.Converter))]
public class Coop_Model_FrogBubbleAttack : Coop_Model_OperationPacket
{
    public Coop_Model_FrogBubbleAttack()
    {
        packet_type = PACKET_TYPE.FROG_BUBBLE_ATTACK;
    }

    /// <summary>
    /// The seed crosses with the packet, so the receiver uses the sender's value rather than its
    /// own.
    /// </summary>
    public int RandomSeed;
    /// <summary>
    /// The array is handed over as a reference and never cloned, so a null array stays null and a
    /// filled one is shared between packet and operation.
    /// </summary>
    public Vector3[] points;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_FrogBubbleAttack)packet;
            var op = new FrogBubbleAttackOperation();
            op.RandomSeed = obj.RandomSeed;
            op.points = obj.points;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (FrogBubbleAttackOperation)operation;
            var obj = new Coop_Model_FrogBubbleAttack();
            obj.RandomSeed = ope.RandomSeed;
            obj.points = ope.points;
            return obj;
        }
    }
}
