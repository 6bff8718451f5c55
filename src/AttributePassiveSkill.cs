/// <summary>
/// Base of the passive skills that add an attribute resistance to the player.
/// </summary>
public abstract class AttributePassiveSkill : PassiveSkillBase
{
}
