/*
 * Moves a percent damage operation to and from its network packet: percent and damage_flags are
 * copied unchanged in each direction, and no character is looked up.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of PercentDamageOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(PercentDamageOperation), typeof(Coop_Model_PercentDamage.Converter))]
public class Coop_Model_PercentDamage : Coop_Model_OperationPacket
{
    public Coop_Model_PercentDamage()
    {
        packet_type = PACKET_TYPE.PERCENT_DAMAGE;
    }

    /// <summary>
    /// Copied as sent: neither converter clamps or checks its range, so any float the sender holds,
    /// zero or negative included, reaches the receiver's operation.
    /// </summary>
    public float percent;
    public DAMAGE_FLAGS damage_flags;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_PercentDamage)packet;
            var op = new PercentDamageOperation();
            op.percent = obj.percent;
            op.damage_flags = obj.damage_flags;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (PercentDamageOperation)operation;
            var obj = new Coop_Model_PercentDamage();
            obj.percent = ope.percent;
            obj.damage_flags = ope.damage_flags;
            return obj;
        }
    }
}
