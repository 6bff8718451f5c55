/*
 * Converts ToBeFrozenStatusOperation to and from a network packet. The data lives in the short
 * fields ty, dr and tc. The properties type, damage_rate and turn_count only read and write those
 * fields, so both names reach the same value. The converters go through the properties and map
 * them to the operation's type, damageRate and turnCount.
 */
using System;
using UnityEngine;

/// <summary>
/// Carries a frozen status: its type, damage rate and turns.
/// </summary>
[OperationPacketAttribute(typeof(ToBeFrozenStatusOperation), typeof(Coop_Model_Frozen.Converter))]
public class Coop_Model_Frozen : Coop_Model_OperationPacket
{
    public Coop_Model_Frozen()
    {
        packet_type = PACKET_TYPE.FROZEN;
    }

    public int ty;
    public int type
    {
        get { return this.ty; }
        set { this.ty = value; }
    }

    /// <summary>
    /// dr is a float, so the damage rate keeps its fraction through the round trip.
    /// </summary>
    public float dr;
    public float damage_rate
    {
        get { return this.dr; }
        set { this.dr = value; }
    }

    public int tc;
    public int turn_count
    {
        get { return this.tc; }
        set { this.tc = value; }
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // This is a direct cast, so a packet of another type throws InvalidCastException.
            var obj = (Coop_Model_Frozen)packet;
            var op = new ToBeFrozenStatusOperation();
            op.type = obj.type;
            op.damageRate = obj.damage_rate;
            op.turnCount = obj.turn_count;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (ToBeFrozenStatusOperation)operation;
            var obj = new Coop_Model_Frozen();
            obj.type = ope.type;
            obj.damage_rate = ope.damageRate;
            obj.turn_count = ope.turnCount;
            return obj;
        }
    }
}
