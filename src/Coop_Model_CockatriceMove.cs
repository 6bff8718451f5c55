/*
 * Converts a CockatriceMoveOperation to and from a packet holding a target point and an attack
 * type. The attribute binds the pair to the nested Converter, which copies both values across one
 * for one in each direction.
 */
using System;
using UnityEngine;

[OperationPacketAttribute(typeof(CockatriceMoveOperation), typeof(Coop_Model_CockatriceMove.Converter))]
public class Coop_Model_CockatriceMove : Coop_Model_OperationPacket
{
    public Coop_Model_CockatriceMove()
    {
        packet_type = PACKET_TYPE.COCKATRICE_MOVE;
    }

    public Vector3 tp;
    public Vector3 TargetPoint
    {
        get { return this.tp; }
        set { this.tp = value; }
    }

    /// <summary>
    /// Unlike TargetPoint, this is an auto-property rather than a wrapper over a public field. It
    /// defaults to 0, and both converter methods copy it along with the point.
    /// </summary>
    public int AttackType { get; set; }

    public class Converter : IOperationPacketConverter
    {
        public Converter()
        {
        }
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            Coop_Model_CockatriceMove obj = (Coop_Model_CockatriceMove)packet;
            CockatriceMoveOperation op = new CockatriceMoveOperation();
            op.TargetPoint = obj.TargetPoint;
            op.AttackType = obj.AttackType;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            CockatriceMoveOperation ope = (CockatriceMoveOperation)operation;
            Coop_Model_CockatriceMove obj = new Coop_Model_CockatriceMove();
            obj.TargetPoint = ope.TargetPoint;
            obj.AttackType = ope.AttackType;
            return obj;
        }
    }
}
