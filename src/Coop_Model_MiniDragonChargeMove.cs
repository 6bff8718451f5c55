/*
 * Carries a Vector3 target point for a mini dragon charge move, copying it between the tp field
 * and MiniDragonChargeMoveOperation.TargetPoint in both directions.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(MiniDragonChargeMoveOperation), typeof(Coop_Model_MiniDragonChargeMove.Converter))]
public class Coop_Model_MiniDragonChargeMove : Coop_Model_OperationPacket
{
    /// <summary>
    /// Vector3 is a value type, so the point is copied rather than shared.
    /// </summary>
    public Vector3 tp;

    public Coop_Model_MiniDragonChargeMove()
    {
        packet_type = PACKET_TYPE.MINI_DRAGON_CHARGE_MOVE;
    }
    
    public Vector3 TargetPoint
    {
        get { return tp; }
        set { tp = value; }
    }
    
    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // No character lookup happens, so the point is used exactly as received.
            var coop_packet = (packet as Coop_Model_MiniDragonChargeMove);
            var operation = new MiniDragonChargeMoveOperation()
            {
                TargetPoint = coop_packet.TargetPoint,
            };
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // An operation of another type leaves ope null, and the read throws.
            var ope = operation as MiniDragonChargeMoveOperation;
            var packet = new Coop_Model_MiniDragonChargeMove()
            {
                TargetPoint = ope.TargetPoint,
            };
            return packet;
        }
    }
}
