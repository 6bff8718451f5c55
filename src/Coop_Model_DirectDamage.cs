/*
 * Converts DirectDamageOperation to and from a network packet. ToPacket copies the damage amounts,
 * attack parameters, seed, flags, attributes and knock-back, and reduces the attacker to its Id.
 * ToOperation reverses this and resolves the Id through StageObjectManager. Each field must appear
 * in both converters to survive a round trip.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of DirectDamageOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(DirectDamageOperation), typeof(Coop_Model_DirectDamage.Converter))]
public class Coop_Model_DirectDamage : Coop_Model_OperationPacket
{
    public Coop_Model_DirectDamage()
    {
        packet_type = PACKET_TYPE.DIRECT_DAMAGE;
    }

    /// <summary>
    /// -1 marks a missing attacker; ToPacket writes it when Attacker is null.
    /// </summary>
    public int AttackerId = -1;
    /// <summary>
    /// Damage and ComboDamage are longs, so the amounts are carried at full 64-bit range.
    /// </summary>
    public long Damage;
    public long ComboDamage;
    public AttackParam atkParam;
    public int RandomSeed;
    public DAMAGE_FLAGS DamageFlags;
    public AttackAttributes AttackAttributes;
    public KnockBackParameter KnockBackParameter;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_DirectDamage)packet;
            var op = new DirectDamageOperation();
            // The id is looked up on the receiver's stage, and the operation holds whatever
            // GetCharacter returns for it.
            op.Attacker = StageObjectManager.I.GetCharacter(obj.AttackerId);
            op.Damage = obj.Damage;
            op.ComboDamage = obj.ComboDamage;
            op.atkParam = obj.atkParam;
            op.RandomSeed = obj.RandomSeed;
            op.DamageFlags = obj.DamageFlags;
            op.AttackAttributes = obj.AttackAttributes;
            op.KnockBackParameter = obj.KnockBackParameter;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // This is a direct cast, so any other operation type throws InvalidCastException.
            var ope = (DirectDamageOperation)operation;
            var obj = new Coop_Model_DirectDamage();
            obj.AttackerId = ope.Attacker != null ? ope.Attacker.Id : -1;
            obj.Damage = ope.Damage;
            obj.ComboDamage = ope.ComboDamage;
            obj.atkParam = ope.atkParam;
            obj.RandomSeed = ope.RandomSeed;
            obj.DamageFlags = ope.DamageFlags;
            obj.AttackAttributes = ope.AttackAttributes;
            obj.KnockBackParameter = ope.KnockBackParameter;
            return obj;
        }
    }
}
