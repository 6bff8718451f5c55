/*
 * Converts MushroomExplosionAttackOperation to and from a network packet carrying the
 * SmallMushrooms array. Unlike the character packets, these objects are not reduced to ids.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of MushroomExplosionAttackOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(MushroomExplosionAttackOperation), typeof(Coop_Model_MushroomExplosionAttack.Converter))]
public class Coop_Model_MushroomExplosionAttack : Coop_Model_OperationPacket
{
    public Coop_Model_MushroomExplosionAttack()
    {
        packet_type = PACKET_TYPE.MUSHROOM_EXPLOSION_ATTACK;
    }

    /// <summary>
    /// Both converters assign this array reference and never clone it, and a null array passes
    /// through as null.
    /// </summary>
    public SmallMushroom[] SmallMushrooms;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // This is a direct cast, so another packet type throws InvalidCastException.
            var obj = (Coop_Model_MushroomExplosionAttack)packet;
            var op = new MushroomExplosionAttackOperation();
            op.SmallMushrooms = obj.SmallMushrooms;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (MushroomExplosionAttackOperation)operation;
            var obj = new Coop_Model_MushroomExplosionAttack();
            obj.SmallMushrooms = ope.SmallMushrooms;
            return obj;
        }
    }
}
