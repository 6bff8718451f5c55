/*
 * Moves a plant spit-up operation to and from its network packet by copying Point and Damage
 * unchanged in both directions.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of PlantSpitUpOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(PlantSpitUpOperation), typeof(Coop_Model_PlantSpitUp.Converter))]
public class Coop_Model_PlantSpitUp : Coop_Model_OperationPacket
{
    public Coop_Model_PlantSpitUp()
    {
        packet_type = PACKET_TYPE.PLANT_SPIT_UP;
    }

    public Vector3 Point;
    /// <summary>
    /// Must stay a long, like the operation's Damage. Both converters assign it directly, so
    /// changing the type on either side breaks one of the two assignments.
    /// </summary>
    public long Damage;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_PlantSpitUp)packet;
            var op = new PlantSpitUpOperation();
            op.Point = obj.Point;
            op.Damage = obj.Damage;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (PlantSpitUpOperation)operation;
            var obj = new Coop_Model_PlantSpitUp();
            obj.Point = ope.Point;
            obj.Damage = ope.Damage;
            return obj;
        }
    }
}
