/*
 * Converts the wolf's soul scatter operation to a packet and back by handing over its array of
 * target points.
 */
using System;
using UnityEngine;

/// <summary>
/// Carries the points where the black wolf's souls scatter.
/// </summary>
[OperationPacketAttribute(typeof(WolfSoulScatterOperation), typeof(Coop_Model_WolfSoulScatter.Converter))]
public class Coop_Model_WolfSoulScatter : Coop_Model_OperationPacket
{
    public Coop_Model_WolfSoulScatter()
    {
        packet_type = PACKET_TYPE.WOLF_SOUL_SCATTER;
    }

    /// <summary>
    /// Backing field of TargetPoints. The array is shared by reference between packet and
    /// operation, and its length, zero included, is kept as is.
    /// </summary>
    public Vector3[] tps;
    public Vector3[] TargetPoints
    {
        get { return this.tps; }
        set { this.tps = value; }
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_WolfSoulScatter)packet;
            var op = new WolfSoulScatterOperation();
            // No copy is made, so later edits to the packet's array show up in the operation.
            op.TargetPoints = obj.TargetPoints;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (WolfSoulScatterOperation)operation;
            var obj = new Coop_Model_WolfSoulScatter();
            obj.TargetPoints = ope.TargetPoints;
            return obj;
        }
    }
}
