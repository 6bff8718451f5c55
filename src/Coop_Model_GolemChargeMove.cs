/*
 * Carries one Vector3 point for a golem charge move, copying it between the packet's tp field and
 * GolemChargeMoveOperation.TargetPoint.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(GolemChargeMoveOperation), typeof(Coop_Model_GolemChargeMove.Converter))]
public class Coop_Model_GolemChargeMove : Coop_Model_OperationPacket
{
    /// <summary>
    /// Vector3 is a struct, so each assignment along the round trip copies the three coordinates
    /// rather than sharing an object.
    /// </summary>
    public Vector3 tp;

    public Coop_Model_GolemChargeMove()
    {
        packet_type = PACKET_TYPE.GOLEM_CHARGE_MOVE;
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
            // No lookup happens here, so unlike the id-based packets the result does not depend on
            // which characters StageObjectManager currently holds.
            var coop_packet = (packet as Coop_Model_GolemChargeMove);
            var operation = new GolemChargeMoveOperation()
            {
                TargetPoint = coop_packet.TargetPoint,
            };
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = operation as GolemChargeMoveOperation;
            var packet = new Coop_Model_GolemChargeMove()
            {
                TargetPoint = ope.TargetPoint,
            };
            return packet;
        }
    }
}
