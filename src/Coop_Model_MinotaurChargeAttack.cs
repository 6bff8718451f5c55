/*
 * Carries a Vector3 target point for a minotaur charge attack, copying it between the tp field and
 * MinotaurChargeAttackOperation.TargetPoint.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(MinotaurChargeAttackOperation), typeof(Coop_Model_MinotaurChargeAttack.Converter))]
public class Coop_Model_MinotaurChargeAttack : Coop_Model_OperationPacket
{
    /// <summary>
    /// As a struct, the point is copied by value on each assignment.
    /// </summary>
    public Vector3 tp;

    public Coop_Model_MinotaurChargeAttack()
    {
        packet_type = PACKET_TYPE.MINOTAUR_CHARGE_ATTACK;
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
            // No lookup is done, so the point does not depend on which characters exist when the
            // packet arrives.
            var coop_packet = (packet as Coop_Model_MinotaurChargeAttack);
            var operation = new MinotaurChargeAttackOperation()
            {
                TargetPoint = coop_packet.TargetPoint,
            };
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = operation as MinotaurChargeAttackOperation;
            var packet = new Coop_Model_MinotaurChargeAttack()
            {
                TargetPoint = ope.TargetPoint,
            };
            return packet;
        }
    }
}
