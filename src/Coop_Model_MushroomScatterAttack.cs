/*
 * Moves a mushroom scatter attack between its operation form and a network packet by copying
 * RandomSeed and points field for field in both directions, with no character ids involved.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of MushroomScatterAttackOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(MushroomScatterAttackOperation), typeof(Coop_Model_MushroomScatterAttack.Converter))]
public class Coop_Model_MushroomScatterAttack : Coop_Model_OperationPacket
{
    public Coop_Model_MushroomScatterAttack()
    {
        packet_type = PACKET_TYPE.MUSHROOM_SCATTER_ATTACK;
    }

    public int RandomSeed;
    /// <summary>
    /// The converters assign only the array reference. A packet and an operation built from each
    /// other therefore share one array, and a change through either shows in both.
    /// </summary>
    public Vector3[] points;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_MushroomScatterAttack)packet;
            var op = new MushroomScatterAttackOperation();
            op.RandomSeed = obj.RandomSeed;
            op.points = obj.points;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (MushroomScatterAttackOperation)operation;
            var obj = new Coop_Model_MushroomScatterAttack();
            obj.RandomSeed = ope.RandomSeed;
            obj.points = ope.points;
            return obj;
        }
    }
}
