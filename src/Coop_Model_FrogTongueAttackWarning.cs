/*
 * Converts FrogTongueAttackWarningOperation to and from a network packet that carries a single
 * float Rotation; no character reference is carried.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of FrogTongueAttackWarningOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(FrogTongueAttackWarningOperation), typeof(Coop_Model_FrogTongueAttackWarning.Converter))]
public class Coop_Model_FrogTongueAttackWarning : Coop_Model_OperationPacket
{
    public Coop_Model_FrogTongueAttackWarning()
    {
        // The type is tagged in the constructor, so packets built by ToPacket carry it.
        packet_type = PACKET_TYPE.FROG_TONGUE_ATTACK_WARNING;
    }

    /// <summary>
    /// Both converters copy this value straight across, so the rebuilt operation gets the value the
    /// packet holds.
    /// </summary>
    public float Rotation;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // This is a direct cast, so another packet type throws InvalidCastException.
            var obj = (Coop_Model_FrogTongueAttackWarning)packet;
            var op = new FrogTongueAttackWarningOperation();
            op.Rotation = obj.Rotation;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (FrogTongueAttackWarningOperation)operation;
            var obj = new Coop_Model_FrogTongueAttackWarning();
            obj.Rotation = ope.Rotation;
            return obj;
        }
    }
}
