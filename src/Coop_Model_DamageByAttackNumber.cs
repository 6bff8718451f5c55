/*
 * Converts a DamageByAttackNumberOperation to and from a packet made only of plain values. The
 * attacker becomes a character id, DAMAGE_FLAGS becomes an int, and the optional
 * KnockBackParameter object becomes a presence flag plus three separate fields. The nested
 * Converter, bound by the attribute, rebuilds the attacker through StageObjectManager and
 * re-creates the knock-back object only when that flag is set.
 */
using System;
using UnityEngine;

[OperationPacketAttribute(typeof(DamageByAttackNumberOperation), typeof(Coop_Model_DamageByAttackNumber.Converter))]
public class Coop_Model_DamageByAttackNumber : Coop_Model_OperationPacket
{
    public Coop_Model_DamageByAttackNumber()
    {
        packet_type = PACKET_TYPE.DAMAGE_BY_ATTACK_NUMBER;
    }

    public int ai;
    public int AttackerId {
        get { return this.ai; }
        set { this.ai = value; }
    }

    public int an;
    public int AttackNumber { 
        get { return this.an; }
        set { this.an = value; }
    }

    public Vector3 ad;
    public Vector3 AttackDirection { 
        get { return this.ad; }
        set { this.ad = value; }
    }

    public int rs;
    public int RandomSeed { 
        get { return this.rs; }
        set { this.rs = value; }
    }

    public int df;
    public int DamageFlags { 
        get { return this.df; }
        set { this.df = value; }
    }

    /// <summary>
    /// Records whether kd, ks and kdu hold a real knock-back. When it is false, ToOperation ignores
    /// those three fields.
    /// </summary>
    public bool hnp;
    public bool HasKnockBackParameter { 
        get { return this.hnp; }
        set { this.hnp = value; }
    }

    public Vector3 kd;
    public Vector3 KnockBackDirection { 
        get { return this.kd; }
        set { this.kd = value; }
    }

    public float ks;
    public float KnockBackInitialSpeed { 
        get { return this.ks; }
        set { this.ks = value; }
    }

    public float kdu;
    public float KnockBackDuration { 
        get { return this.kdu; }
        set { this.kdu = value; }
    }

    public class Converter : IOperationPacketConverter
    {
        public Converter() 
        {
        }

        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            Coop_Model_DamageByAttackNumber obj = (Coop_Model_DamageByAttackNumber)packet;
            DamageByAttackNumberOperation op = new DamageByAttackNumberOperation();
            op.Attacker = StageObjectManager.I.GetCharacter(obj.AttackerId);
            op.AttackNumber = obj.AttackNumber;
            op.AttackDirection = obj.AttackDirection;
            op.RandomSeed = obj.RandomSeed;
            // The int is cast straight back to DAMAGE_FLAGS, so any combination of bits comes
            // through the round trip unchanged. It is not checked against the defined values.
            op.DamageFlags = (DAMAGE_FLAGS)obj.DamageFlags;

            // For example, a packet with hnp false and kd (1,0,0) still gives a null
            // KnockBackParameter, because the three knock-back fields are read only when the flag
            // is set.
            if (obj.HasKnockBackParameter)
            {
                op.KnockBackParameter = new KnockBackParameter()
                {
                    Direction = obj.KnockBackDirection,
                    InitialSpeed = obj.KnockBackInitialSpeed,
                    Duration = obj.KnockBackDuration,
                };
            }
            else
            {
                op.KnockBackParameter = null;
            }
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            DamageByAttackNumberOperation ope = (DamageByAttackNumberOperation)operation;
            Coop_Model_DamageByAttackNumber obj = new Coop_Model_DamageByAttackNumber();
            // Attacker must be non-null here. On the receiving side it is looked up again with
            // GetCharacter using this id.
            obj.AttackerId = ope.Attacker.Id;
            obj.AttackNumber = ope.AttackNumber;
            obj.AttackDirection = ope.AttackDirection;
            obj.RandomSeed = ope.RandomSeed;
            obj.DamageFlags = (int)ope.DamageFlags;
            // A null KnockBackParameter is encoded as hnp false, so ToOperation can tell "no
            // knock-back" apart from a zero one.
            if (ope.KnockBackParameter != null)
            {
                obj.HasKnockBackParameter = true;
                obj.KnockBackDirection = ope.KnockBackParameter.Direction;
                obj.KnockBackInitialSpeed = ope.KnockBackParameter.InitialSpeed;
                obj.KnockBackDuration = ope.KnockBackParameter.Duration;
            }
            else
            {
                // The knock-back fields keep their defaults, a zero vector and 0f, because the
                // packet is newly created.
                obj.HasKnockBackParameter = false;
            }
            return obj;
        }
    }
}
