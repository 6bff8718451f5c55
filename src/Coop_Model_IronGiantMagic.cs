/*
 * Carries the full parameter set of an iron giant magic attack: a Vector3 target point, attack and
 * element powers, range, element, a reduce type, rate and turn count, and a charge rate. Each
 * field has a property of its own, and the converter copies them one for one. It turns Element and
 * ReduceType from int into AttackAttributes and REDUCED_PARAM_TYPE on receipt, and back to int
 * when sending.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(IronGiantMagicOperation), typeof(Coop_Model_IronGiantMagic.Converter))]
public class Coop_Model_IronGiantMagic : Coop_Model_OperationPacket
{
    /// <summary>
    /// The packet's AttackTarget is a point, not a character id; the converter maps it to the
    /// operation's TargetPoint.
    /// </summary>
    public Vector3 at;
    public int ap;
    public int eap;
    public float ra;
    public int el;
    public int rty;
    public float rra;
    public int rtu;
    public float cr;

    public Coop_Model_IronGiantMagic()
    {
        packet_type = PACKET_TYPE.IRON_GIANT_MAGIC;
    }
    
    public Vector3 AttackTarget
    {
        get { return at; }
        set { at = value; }
    }
    
    public int AttackPower
    {
        get { return ap; }
        set { ap = value; }
    }
    
    public int ElementAttackPower
    {
        get { return eap; }
        set { eap = value; }
    }
    
    public float Range
    {
        get { return ra; }
        set { ra = value; }
    }
    
    /// <summary>
    /// Element and ReduceType hold enum values as their underlying int.
    /// </summary>
    public int Element
    {
        get { return el; }
        set { el = value; }
    }
    
    public int ReduceType
    {
        get { return rty; }
        set { rty = value; }
    }
    
    public float ReduceRate
    {
        get { return rra; }
        set { rra = value; }
    }
    
    public int ReduceTurn
    {
        get { return rtu; }
        set { rtu = value; }
    }
    
    public float ChargeRate
    {
        get { return cr; }
        set { cr = value; }
    }
    
    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var coop_packet = (packet as Coop_Model_IronGiantMagic);
            // Enum casts from int never fail, so an Element or ReduceType value with no matching
            // enum member is kept as that raw number.
            var operation = new IronGiantMagicOperation()
            {
                TargetPoint = coop_packet.AttackTarget,
                AttackPower = coop_packet.AttackPower,
                ElementAttackPower = coop_packet.ElementAttackPower,
                Range = coop_packet.Range,
                Element = (AttackAttributes)coop_packet.Element,
                ReduceType = (REDUCED_PARAM_TYPE)coop_packet.ReduceType,
                ReduceRate = coop_packet.ReduceRate,
                ReduceTurn = coop_packet.ReduceTurn,
                ChargeRate = coop_packet.ChargeRate,
            };
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // A field added to the operation must also get a packet field and lines in both
            // methods, or it is dropped on the way through.
            var ope = operation as IronGiantMagicOperation;
            var packet = new Coop_Model_IronGiantMagic()
            {
                AttackTarget = ope.TargetPoint,
                AttackPower = ope.AttackPower,
                ElementAttackPower = ope.ElementAttackPower,
                Range = ope.Range,
                Element = (int)ope.Element,
                ReduceType = (int)ope.ReduceType,
                ReduceRate = ope.ReduceRate,
                ReduceTurn = ope.ReduceTurn,
                ChargeRate = ope.ChargeRate,
            };
            return packet;
        }
    }
}
