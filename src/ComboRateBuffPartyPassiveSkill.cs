/*
 * Inherits the combo rate buff unchanged; the party attribute is its only addition.
 */
using SkillAttributes;

[PartyPassiveSkill]
public class ComboRateBuffPartyPassiveSkill : ComboRateBuffPassiveSkill
{
}
