/*
 * Carries an attacker id and an effect path string for HitEffectOperation. ToOperation resolves
 * the id through StageObjectManager and copies the path, and ToPacket reads the attacker's Id and
 * writes the path.
 */
using UnityEngine;
using System;

[OperationPacketAttribute(typeof(HitEffectOperation), typeof(Coop_Model_HitEffect.Converter))]
public class Coop_Model_HitEffect : Coop_Model_OperationPacket
{
    public int ai;
    public string ep;

    public Coop_Model_HitEffect()
    {
        packet_type = PACKET_TYPE.HIT_EFFECT;
    }

    public int AttackerId
    {
        get { return ai; }
        set { ai = value; }
    }
    
    public string EffectPath
    {
        get { return ep; }
        set { ep = value; }
    }
    
    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            // The packet must be of this type, or the as cast gives null and reading AttackerId
            // throws.
            var coop_packet = (packet as Coop_Model_HitEffect);
            var operation = new HitEffectOperation()
            {
                Attacker = StageObjectManager.I.GetCharacter(coop_packet.AttackerId),
                EffectPath = coop_packet.EffectPath,
            };
            return operation;
        }
        
        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            // The path goes straight into ep, the same field EffectPath backs, so this matches
            // setting the property.
            var ope = operation as HitEffectOperation;
            var packet = new Coop_Model_HitEffect()
            {
                AttackerId = ope.Attacker.Id,
                ep = ope.EffectPath,
            };
            return packet;
        }
    }
}
