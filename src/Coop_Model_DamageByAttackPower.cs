/*
 * Pairs DamageByAttackPowerOperation with a packet so it can cross the network. ToPacket copies
 * the operation's fields and swaps the attacker for its Id. ToOperation rebuilds the operation and
 * resolves that Id through StageObjectManager. Both converters must copy the same set of fields,
 * or a value is lost on the round trip.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of DamageByAttackPowerOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(DamageByAttackPowerOperation), typeof(Coop_Model_DamageByAttackPower.Converter))]
public class Coop_Model_DamageByAttackPower : Coop_Model_OperationPacket
{
    public Coop_Model_DamageByAttackPower()
    {
        // The constructor stamps the packet type, so every instance carries it, including one
        // built by ToPacket.
        packet_type = PACKET_TYPE.DAMAGE_BY_ATTACK_POWER;
    }

    /// <summary>
    /// -1 stands for no attacker; ToPacket writes it when the operation's Attacker is null.
    /// </summary>
    public int AttackerId = -1;
    public int AttackPower;
    public Vector3 AttackDirection;
    /// <summary>
    /// The seed travels with the packet, so the receiver rebuilds the operation with the sender's
    /// value.
    /// </summary>
    public int RandomSeed;
    public DAMAGE_FLAGS DamageFlags;
    public KnockBackParameter KnockBackParameter;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // This is a direct cast, so a packet of another type throws InvalidCastException
            // instead of yielding null.
            var obj = (Coop_Model_DamageByAttackPower)packet;
            var op = new DamageByAttackPowerOperation();
            // The receiver resolves the id against its own stage objects, so the rebuilt Attacker
            // is whatever GetCharacter returns for it, -1 included.
            op.Attacker = StageObjectManager.I.GetCharacter(obj.AttackerId);
            op.AttackPower = obj.AttackPower;
            op.AttackDirection = obj.AttackDirection;
            op.RandomSeed = obj.RandomSeed;
            op.DamageFlags = obj.DamageFlags;
            op.KnockBackParameter = obj.KnockBackParameter;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (DamageByAttackPowerOperation)operation;
            var obj = new Coop_Model_DamageByAttackPower();
            obj.AttackerId = ope.Attacker != null ? ope.Attacker.Id : -1;
            obj.AttackPower = ope.AttackPower;
            obj.AttackDirection = ope.AttackDirection;
            obj.RandomSeed = ope.RandomSeed;
            obj.DamageFlags = ope.DamageFlags;
            obj.KnockBackParameter = ope.KnockBackParameter;
            return obj;
        }
    }
}
