/*
 * Converts the reaper's countdown operation to a packet and back. ToPacket stores the attack
 * target's Id and the turn count, and ToOperation looks the character up again by that Id through
 * StageObjectManager.
 */
using System;
using UnityEngine;

/// <summary>
/// Carries the reaper's countdown of death: the target's id and the turns it counts.
/// </summary>
[OperationPacketAttribute(typeof(UndeadReaperCountDownDeathOperation), typeof(Coop_Model_UndeadReaperCountDownDeath.Converter))]
public class Coop_Model_UndeadReaperCountDownDeath : Coop_Model_OperationPacket
{
    public Coop_Model_UndeadReaperCountDownDeath()
    {
        packet_type = PACKET_TYPE.UNDEAD_SKELETON_REAPER_COUNT_DOWN_DEATH;
    }

    public int ti;
    /// <summary>
    /// TargetId and TurnCount simply read and write ti and tc; the converter uses the property
    /// names, so either name gives the same value.
    /// </summary>
    public int TargetId
    {
        get { return this.ti; }
        set { this.ti = value; }
    }

    public int tc;
    public int TurnCount
    {
        get { return this.tc; }
        set { this.tc = value; }
    }

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_UndeadReaperCountDownDeath)packet;
            var op = new UndeadReaperCountDownDeathOperation();
            op.AttackTarget = StageObjectManager.I.GetCharacter(obj.TargetId);
            op.TurnCount = obj.TurnCount;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (UndeadReaperCountDownDeathOperation)operation;
            var obj = new Coop_Model_UndeadReaperCountDownDeath();
            // AttackTarget.Id is read directly, so the operation must carry a target when it is
            // sent.
            obj.TargetId = ope.AttackTarget.Id;
            obj.TurnCount = ope.TurnCount;
            return obj;
        }
    }
}
