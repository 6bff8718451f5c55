/*
 * Moves a petrified status operation to and from its network packet by copying type, damageRate
 * and turn_count one to one in both directions. The constructor marks the packet
 * PACKET_TYPE.PETRIFIED, and the attribute pairs ToBePetrifiedStatusOperation with this converter.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of ToBePetrifiedStatusOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(ToBePetrifiedStatusOperation), typeof(Coop_Model_Petrified.Converter))]
public class Coop_Model_Petrified : Coop_Model_OperationPacket
{
    public Coop_Model_Petrified()
    {
        packet_type = PACKET_TYPE.PETRIFIED;
    }

    public int type;
    public float damageRate;
    public int turn_count;

    public class Converter : IOperationPacketConverter
    {
        /// <summary>
        /// Casts without checking, so a packet of any other kind passed here throws
        /// InvalidCastException.
        /// </summary>
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_Petrified)packet;
            var op = new ToBePetrifiedStatusOperation();
            op.type = obj.type;
            op.damageRate = obj.damageRate;
            op.turn_count = obj.turn_count;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (ToBePetrifiedStatusOperation)operation;
            var obj = new Coop_Model_Petrified();
            obj.type = ope.type;
            obj.damageRate = ope.damageRate;
            obj.turn_count = ope.turn_count;
            return obj;
        }
    }
}
