/*
 * Maps the sling skill start operation to and from a packet that carries only the skill mode; each
 * converter method builds a fresh object and copies that one field.
 */
using System;

/// <summary>
/// Network form of PlayerSlingSkillStartOperation.
/// </summary>
[OperationPacketAttribute(typeof(PlayerSlingSkillStartOperation), typeof(Coop_Model_SlingSkillStart.Converter))]
public class Coop_Model_SlingSkillStart : Coop_Model_OperationPacket
{
    public Coop_Model_SlingSkillStart()
    {
        packet_type = PACKET_TYPE.SLING_SKILL_START;
    }

    /// <summary>
    /// The only payload; any field added to the operation must also be copied in both converter
    /// methods, or it is lost in transit.
    /// </summary>
    public PLAYER_SKILL_MODE SkillMode;

    public class Converter : IOperationPacketConverter
    {
        public Operation ToOperation(Coop_Model_OperationPacket packet)
        {
            var obj = (Coop_Model_SlingSkillStart)packet;
            var op = new PlayerSlingSkillStartOperation();
            op.SkillMode = obj.SkillMode;
            return op;
        }

        public Coop_Model_OperationPacket ToPacket(Operation operation)
        {
            var ope = (PlayerSlingSkillStartOperation)operation;
            var obj = new Coop_Model_SlingSkillStart();
            obj.SkillMode = ope.SkillMode;
            return obj;
        }
    }
}
