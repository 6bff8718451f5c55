/*
 * Moves a shield status operation to and from its network packet, copying type, enabledCount and
 * damageCutRate unchanged both ways and looking up no characters.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of ToBeShieldStatusOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(ToBeShieldStatusOperation), typeof(Coop_Model_Shield.Converter))]
public class Coop_Model_Shield : Coop_Model_OperationPacket
{
    public Coop_Model_Shield()
    {
        packet_type = PACKET_TYPE.SHIELD;
    }

    public int type;
    /// <summary>
    /// The int count and the float rate travel exactly as set; neither converter checks that the
    /// count is positive or that the rate lies in any range.
    /// </summary>
    public int enabledCount;
    public float damageCutRate;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_Shield)packet;
            var op = new ToBeShieldStatusOperation();
            op.type = obj.type;
            op.enabledCount = obj.enabledCount;
            op.damageCutRate = obj.damageCutRate;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (ToBeShieldStatusOperation)operation;
            var obj = new Coop_Model_Shield();
            obj.type = ope.type;
            obj.enabledCount = ope.enabledCount;
            obj.damageCutRate = ope.damageCutRate;
            return obj;
        }
    }
}
