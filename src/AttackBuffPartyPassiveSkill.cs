/*
 * Inherits the attack buff skill unchanged and adds only the party and attack status-up
 * attributes.
 */
using System;
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(StatusUp.Type.Attack)]
public class AttackBuffPartyPassiveSkill : AttackBuffPassiveSkill
{
}
