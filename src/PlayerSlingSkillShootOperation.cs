using UnityEngine;

/// <summary>
/// Fires the player's sling skill along the bounce curve it aimed (none when BounceCount is 0),
/// with the random seed shared in co-op.
/// </summary>
public class PlayerSlingSkillShootOperation : Operation
{
public	Vector3	StartPoint;
public	Vector3	EndPoint;
public	float	Height;
public	int	BounceCount;
public	float	Bounciness;
public	int?	RandomSeed;

	public override void Execute(Operator opr)
	{
		var skill = ((CharacterOperator) opr).Owner.GetComponent<SlingSkillBase>();
		if (skill != null) {
			ICurve curve = BounceCount > 0 ? new BounceCurve(StartPoint, EndPoint, Height, BounceCount, Bounciness) : null;
			skill.Shoot(curve, RandomSeed);
		}
	}
}
