/*
 * Abstract PassiveSkillBase subclass that adds no members of its own.
 */
using UnityEngine;

public abstract class StatusUpPassiveSkill : PassiveSkillBase
{
}
