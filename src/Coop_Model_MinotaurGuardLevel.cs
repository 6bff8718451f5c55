/*
 * Converts MinotaurGuardLevelOperation to and from a network packet carrying just a
 * Minotaur.GUARD_LEVEL value; no character reference is carried.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of MinotaurGuardLevelOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(MinotaurGuardLevelOperation), typeof(Coop_Model_MinotaurGuardLevel.Converter))]
public class Coop_Model_MinotaurGuardLevel : Coop_Model_OperationPacket
{
    public Coop_Model_MinotaurGuardLevel()
    {
        // The constructor tag marks every instance, including those built by ToPacket.
        packet_type = PACKET_TYPE.MINOTAUR_GUARD_LEVEL;
    }

    /// <summary>
    /// Both converters copy the level as the enum value itself, with no conversion.
    /// </summary>
    public Minotaur.GUARD_LEVEL GuardLevel;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // This is a direct cast, so another packet type throws InvalidCastException.
            var obj = (Coop_Model_MinotaurGuardLevel)packet;
            var op = new MinotaurGuardLevelOperation();
            op.GuardLevel = obj.GuardLevel;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (MinotaurGuardLevelOperation)operation;
            var obj = new Coop_Model_MinotaurGuardLevel();
            obj.GuardLevel = ope.GuardLevel;
            return obj;
        }
    }
}
