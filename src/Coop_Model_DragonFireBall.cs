/*
 * Converts DragonFireBallOperation to and from a network packet by copying its random seed and
 * Elements value in each direction; no character reference is carried.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of DragonFireBallOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(DragonFireBallOperation), typeof(Coop_Model_DragonFireBall.Converter))]
public class Coop_Model_DragonFireBall : Coop_Model_OperationPacket
{
    public Coop_Model_DragonFireBall()
    {
        // The type tag is set in the constructor, so the new packet from ToPacket is tagged too.
        packet_type = PACKET_TYPE.DRAGON_FIRE_BALL;
    }

    /// <summary>
    /// Carrying the seed lets the receiver rebuild the operation with the sender's seed instead of
    /// its own.
    /// </summary>
    public int RandomSeed;
    public int Elements;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // This is a direct cast, so a packet of another type throws InvalidCastException.
            var obj = (Coop_Model_DragonFireBall)packet;
            var op = new DragonFireBallOperation();
            op.RandomSeed = obj.RandomSeed;
            op.Elements = obj.Elements;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (DragonFireBallOperation)operation;
            var obj = new Coop_Model_DragonFireBall();
            obj.RandomSeed = ope.RandomSeed;
            obj.Elements = ope.Elements;
            return obj;
        }
    }
}
