/*
 * Converts a transform sync operation to a packet and back by copying a position and a rotation,
 * with no lookup of other objects.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of SyncTransformOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(SyncTransformOperation), typeof(Coop_Model_SyncTransform.Converter))]
public class Coop_Model_SyncTransform : Coop_Model_OperationPacket
{
    public Coop_Model_SyncTransform()
    {
        packet_type = PACKET_TYPE.SYNC_TRANSFORM;
    }

    public Vector3 Position;
    /// <summary>
    /// The quaternion is copied whole, so the receiver gets the rotation exactly as it was sent,
    /// with no pass through Euler angles.
    /// </summary>
    public Quaternion Rotation;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_SyncTransform)packet;
            var op = new SyncTransformOperation();
            op.Position = obj.Position;
            op.Rotation = obj.Rotation;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // Vector3 and Quaternion are structs, so later changes to the operation do not reach
            // this packet.
            var ope = (SyncTransformOperation)operation;
            var obj = new Coop_Model_SyncTransform();
            obj.Position = ope.Position;
            obj.Rotation = ope.Rotation;
            return obj;
        }
    }
}
