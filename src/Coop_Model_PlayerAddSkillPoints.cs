/*
 * Moves a skill point gain for a player to and from its network packet; the only payload is
 * SkillPoints, copied unchanged in each direction.
 */
using System;
using UnityEngine;

/// <summary>
/// Network form of PlayerAddSkillPointsOperation: characters travel as their ids and are looked up again on the receiver.
/// </summary>
[OperationPacketAttribute(typeof(PlayerAddSkillPointsOperation), typeof(Coop_Model_PlayerAddSkillPoints.Converter))]
public class Coop_Model_PlayerAddSkillPoints : Coop_Model_OperationPacket
{
    public Coop_Model_PlayerAddSkillPoints()
    {
        packet_type = PACKET_TYPE.PLAYER_ADD_SKILL_POINTS;
    }

    /// <summary>
    /// A float, so fractional amounts travel as they are; the converters apply no rounding, and the
    /// packet does not say which player receives the points.
    /// </summary>
    public float SkillPoints;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_PlayerAddSkillPoints)packet;
            var op = new PlayerAddSkillPointsOperation();
            op.SkillPoints = obj.SkillPoints;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (PlayerAddSkillPointsOperation)operation;
            var obj = new Coop_Model_PlayerAddSkillPoints();
            obj.SkillPoints = ope.SkillPoints;
            return obj;
        }
    }
}
