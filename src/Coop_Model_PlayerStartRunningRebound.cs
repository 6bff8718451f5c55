/*
 * Moves a player's running rebound to and from its network packet by copying NewDirection,
 * NewSpeed and Distance unchanged both ways. Besides travelling alone, it is nested in the link
 * skill packet as RunningRebound whenever IsComboLink is false.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of PlayerStartRunningReboundOperation.
/// </summary>
[OperationPacketAttribute(typeof(PlayerStartRunningReboundOperation), typeof(Coop_Model_PlayerStartRunningRebound.Converter))]
public class Coop_Model_PlayerStartRunningRebound : Coop_Model_OperationPacket
{
    public Coop_Model_PlayerStartRunningRebound()
    {
        packet_type = PACKET_TYPE.PLAYER_START_RUNNING_REBOUND;
    }

    /// <summary>
    /// Passed through untouched: neither converter normalises the vector or checks NewSpeed and
    /// Distance, so zero values reach the operation as sent.
    /// </summary>
    public Vector3 NewDirection;
    public float NewSpeed;
    public float Distance;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_PlayerStartRunningRebound)packet;
            var op = new PlayerStartRunningReboundOperation();
            op.NewDirection = obj.NewDirection;
            op.NewSpeed = obj.NewSpeed;
            op.Distance = obj.Distance;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (PlayerStartRunningReboundOperation)operation;
            var obj = new Coop_Model_PlayerStartRunningRebound();
            obj.NewDirection = ope.NewDirection;
            obj.NewSpeed = ope.NewSpeed;
            obj.Distance = ope.Distance;
            return obj;
        }
    }
}
