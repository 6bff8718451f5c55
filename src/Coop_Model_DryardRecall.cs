/*
 * Carries a dryard recall's positions between clients. Initialize_Coop_Model_OperationPacket
 * registers the nested Converter from the attribute, and ToPacket or ToOperation finds it by the
 * operation's or the packet's type.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of DryardRecallOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(DryardRecallOperation), typeof(Coop_Model_DryardRecall.Converter))]
public class Coop_Model_DryardRecall : Coop_Model_OperationPacket
{
    public Coop_Model_DryardRecall()
    {
        packet_type = PACKET_TYPE.DRYARD_RECALL;
    }

    /// <summary>
    /// Both conversions assign the array reference, so the operation and the packet share one
    /// array, and a change to an element shows in both.
    /// </summary>
    public Vector3[] RecallPos;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_DryardRecall)packet;
            var op = new DryardRecallOperation();
            op.RecallPos = obj.RecallPos;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (DryardRecallOperation)operation;
            var obj = new Coop_Model_DryardRecall();
            obj.RecallPos = ope.RecallPos;
            return obj;
        }
    }
}
