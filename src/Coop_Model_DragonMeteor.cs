/*
 * Converts DragonMeteorOperation to and from a network packet, copying the random seed and the
 * meteor positions both ways; no character reference is carried.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of DragonMeteorOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(DragonMeteorOperation), typeof(Coop_Model_DragonMeteor.Converter))]
public class Coop_Model_DragonMeteor : Coop_Model_OperationPacket
{
    public Coop_Model_DragonMeteor()
    {
        packet_type = PACKET_TYPE.DRAGON_METEOR;
    }

    public int RandomSeed;
    /// <summary>
    /// Both converters assign this array reference and never clone it, so the operation and packet
    /// share one array, and a null array passes through as null.
    /// </summary>
    public Vector3[] MeteorPositions;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // This is a direct cast, so a packet of another type throws InvalidCastException.
            var obj = (Coop_Model_DragonMeteor)packet;
            var op = new DragonMeteorOperation();
            op.RandomSeed = obj.RandomSeed;
            op.MeteorPositions = obj.MeteorPositions;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (DragonMeteorOperation)operation;
            var obj = new Coop_Model_DragonMeteor();
            obj.RandomSeed = ope.RandomSeed;
            obj.MeteorPositions = ope.MeteorPositions;
            return obj;
        }
    }
}
