/// <summary>
/// Network form of PlayerSlingSkillEndOperation; it carries only the shared header.
/// </summary>
[OperationPacketAttribute(typeof(PlayerSlingSkillEndOperation), typeof(HeaderOnlyPacketConverter<PlayerSlingSkillEndOperation, Coop_Model_SlingSkillEnd>))]
public class Coop_Model_SlingSkillEnd : Coop_Model_OperationPacket
{
    public Coop_Model_SlingSkillEnd()
    {
        packet_type = PACKET_TYPE.SLING_SKILL_END;
    }
}
