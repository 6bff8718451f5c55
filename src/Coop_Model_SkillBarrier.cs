/*
 * Moves a skill barrier status operation to and from its network packet. The values sit in the
 * short fields ty and tc behind the type and turn_count properties. The converters use those
 * properties and map turn_count onto the operation's turnCount.
 */
using System;
using UnityEngine;

/// <summary>
/// Carries a skill barrier status: its type and turns.
/// </summary>
[OperationPacketAttribute(typeof(ToBeSkillBarrierStatusOperation), typeof(Coop_Model_SkillBarrier.Converter))]
public class Coop_Model_SkillBarrier : Coop_Model_OperationPacket
{
    public Coop_Model_SkillBarrier()
    {
        packet_type = PACKET_TYPE.SKILL_BARRIER;
    }

    public int ty;
    public int type
    {
        get { return this.ty; }
        set { this.ty = value; }
    }

    /// <summary>
    /// turn_count reads and writes tc directly, so setting either one changes the other.
    /// </summary>
    public int tc;
    public int turn_count
    {
        get { return this.tc; }
        set { this.tc = value; }
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_SkillBarrier)packet;
            var op = new ToBeSkillBarrierStatusOperation();
            op.type = obj.type;
            // The packet's turn_count and the operation's turnCount are paired on this line.
            op.turnCount = obj.turn_count;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (ToBeSkillBarrierStatusOperation)operation;
            var obj = new Coop_Model_SkillBarrier();
            obj.type = ope.type;
            obj.turn_count = ope.turnCount;
            return obj;
        }
    }
}
