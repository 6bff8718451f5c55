/*
 * Converts MoleChangeCollisionOperation to and from a network packet carrying a
 * Mole.COLLISION_STATE and the _restore flag. Both are copied the same way in each direction, and
 * no character reference is carried.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of MoleChangeCollisionOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(MoleChangeCollisionOperation), typeof(Coop_Model_MoleChangeCollision.Converter))]
public class Coop_Model_MoleChangeCollision : Coop_Model_OperationPacket
{
    public Coop_Model_MoleChangeCollision()
    {
        packet_type = PACKET_TYPE.MOLE_CHANGE_COLLISION;
    }

    /// <summary>
    /// These field names match the operation's own, so each converter line maps one field to its
    /// namesake.
    /// </summary>
    public Mole.COLLISION_STATE _collisionState;
    public bool _restore;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // This is a direct cast, so a packet of another type throws InvalidCastException.
            var obj = (Coop_Model_MoleChangeCollision)packet;
            var op = new MoleChangeCollisionOperation();
            op._collisionState = obj._collisionState;
            op._restore = obj._restore;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (MoleChangeCollisionOperation)operation;
            var obj = new Coop_Model_MoleChangeCollision();
            obj._collisionState = ope._collisionState;
            obj._restore = ope._restore;
            return obj;
        }
    }
}
