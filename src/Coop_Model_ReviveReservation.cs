/*
 * Moves a revive reservation operation to and from its network packet by copying _type, permanent
 * and reviveRate field for field in both directions; no character id is involved.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of ToBeReviveReservationOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(ToBeReviveReservationOperation), typeof(Coop_Model_ReviveReservation.Converter))]
public class Coop_Model_ReviveReservation : Coop_Model_OperationPacket
{
    public Coop_Model_ReviveReservation()
    {
        packet_type = PACKET_TYPE.REVIVE_RESERVAION;
    }

    /// <summary>
    /// Each field is paired with the operation member of the same name. Renaming one side means
    /// renaming the matching assignments in both methods.
    /// </summary>
    public int _type;
    public bool permanent;
    public float reviveRate;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_ReviveReservation)packet;
            var op = new ToBeReviveReservationOperation();
            op._type = obj._type;
            op.permanent = obj.permanent;
            op.reviveRate = obj.reviveRate;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // Throws InvalidCastException if handed any other operation type.
            var ope = (ToBeReviveReservationOperation)operation;
            var obj = new Coop_Model_ReviveReservation();
            obj._type = ope._type;
            obj.permanent = ope.permanent;
            obj.reviveRate = ope.reviveRate;
            return obj;
        }
    }
}
