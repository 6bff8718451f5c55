/*
 * Converts a stun status operation to a packet and back by copying its type and turn count, with
 * no lookup of other objects.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of ToBeStunStatusOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(ToBeStunStatusOperation), typeof(Coop_Model_Stun.Converter))]
public class Coop_Model_Stun : Coop_Model_OperationPacket
{
    public Coop_Model_Stun()
    {
        packet_type = PACKET_TYPE.STUN;
    }

    /// <summary>
    /// Both fields are plain ints copied unchanged in each direction; no range is checked here.
    /// </summary>
    public int type;
    public int turn_count;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_Stun)packet;
            var op = new ToBeStunStatusOperation();
            op.type = obj.type;
            op.turn_count = obj.turn_count;
            return op;
        }

        /// <summary>
        /// Builds a new packet on each call, so the returned packet shares no state with the
        /// operation.
        /// </summary>
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (ToBeStunStatusOperation)operation;
            var obj = new Coop_Model_Stun();
            obj.type = ope.type;
            obj.turn_count = ope.turn_count;
            return obj;
        }
    }
}
