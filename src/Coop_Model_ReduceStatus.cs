/*
 * Moves a reduced status operation to and from its network packet. Each value is stored in a short
 * public field and exposed through a property with a longer name. The converters read and write
 * only the properties, mapping reduced_id, reduced_op, reduce_rate and turn_count onto the
 * operation's rid, rop, reduceRate and turnCount.
 */
using System;
using UnityEngine;

/// <summary>
/// Carries a reduced status: its type, what is reduced and how, the rate and the turns.
/// </summary>
[OperationPacketAttribute(typeof(ToBeReducedStatusOperation), typeof(Coop_Model_ReduceStatus.Converter))]
public class Coop_Model_ReduceStatus : Coop_Model_OperationPacket
{
    public Coop_Model_ReduceStatus()
    {
        packet_type = PACKET_TYPE.REDUCE_STATUS;
    }

    /// <summary>
    /// Field and property always hold the same value, because the property only reads and writes
    /// ty; type keeps no state of its own.
    /// </summary>
    public int ty;
    public int type
    {
        get { return this.ty; }
        set { this.ty = value; }
    }

    public REDUCED_ID ri;
    public REDUCED_ID reduced_id
    {
        get { return this.ri; }
        set { this.ri = value; }
    }

    public REDUCED_OP_TYPE ro;
    public REDUCED_OP_TYPE reduced_op
    {
        get { return this.ro; }
        set { this.ro = value; }
    }

    /// <summary>
    /// Copied without a range check, so a rate of zero or above 1 passes through as sent.
    /// </summary>
    public float rr;
    public float reduce_rate
    {
        get { return this.rr; }
        set { this.rr = value; }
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
            var obj = (Coop_Model_ReduceStatus)packet;
            var op = new ToBeReducedStatusOperation();
            op.type = obj.type;
            op.rid = obj.reduced_id;
            op.rop = obj.reduced_op;
            op.reduceRate = obj.reduce_rate;
            op.turnCount = obj.turn_count;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (ToBeReducedStatusOperation)operation;
            var obj = new Coop_Model_ReduceStatus();
            obj.type = ope.type;
            obj.reduced_id = ope.rid;
            obj.reduced_op = ope.rop;
            obj.reduce_rate = ope.reduceRate;
            obj.turn_count = ope.turnCount;
            return obj;
        }
    }
}
