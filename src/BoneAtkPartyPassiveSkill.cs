/*
 * Inherits the bone attack skill unchanged and adds the party, attack status-up and Bone material
 * attributes.
 */
using SkillAttributes;

[StatusUp(StatusUp.Type.Attack)]
[PartyPassiveSkill]
[MaterialTypeLimitation(MaterialTypeLimitation.Type.Bone)]
public class BoneAtkPartyPassiveSkill : BoneAtkPassiveSkill
{
}
