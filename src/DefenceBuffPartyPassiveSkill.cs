/*
 * Inherits the defence buff skill unchanged and adds only the party and defence status-up
 * attributes.
 */
using System;
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(StatusUp.Type.Defence)]
public class DefenceBuffPartyPassiveSkill : DefenceBuffPassiveSkill
{
}
