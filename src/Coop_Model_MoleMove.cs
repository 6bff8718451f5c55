using System;
using UnityEngine;

/// <summary>
/// Network form of MoleMoveOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(MoleMoveOperation), typeof(Coop_Model_MoleMove.Converter))]
public class Coop_Model_MoleMove : Coop_Model_OperationPacket
{
    public Coop_Model_MoleMove()
    {
        packet_type = PACKET_TYPE.MOLE_MOVE;
    }

    public Vector3 TargetPoint;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_MoleMove)packet;
            var op = new MoleMoveOperation();
            op.TargetPoint = obj.TargetPoint;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (MoleMoveOperation)operation;
            var obj = new Coop_Model_MoleMove();
            obj.TargetPoint = ope.TargetPoint;
            return obj;
        }
    }
}
