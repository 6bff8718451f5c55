using UnityEngine;

/// <summary>
/// Fires the player's sling skill along the straight path it aimed, with the random seed shared in
/// co-op.
/// </summary>
public class PlayerLinearSlingSkillShootOperation : Operation
{
public	Vector3[]	Points;
public	int	TargetId = -1;
public	int?	RandomSeed;

	public override void Execute(Operator opr)
	{
		var skill = ((CharacterOperator) opr).Owner.GetComponent<SlingSkillBase>();
		if (skill != null) {
			skill.Shoot(new LinearCurve(Points, TargetId), RandomSeed);
		}
	}
}
