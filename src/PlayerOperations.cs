using UnityEngine;

/// <summary>
/// Sets the state of the character's sling rubber.
/// </summary>
public class PlayerRubberStateOperation : Operation
{
public	RUBBER_STATE	RubberState;
public	Vector3	Direction;
public	float	Power;
/// <summary>
/// Set on operations that arrive from the co-op partner.
/// </summary>
public	bool	Force;

	public override void Execute(Operator opr)
	{
		var owner = ((CharacterOperator) opr).Owner;
		owner.ComponentCache.GetComponent<Sling>(true).SetRubberState(RubberState, Direction, Power);
	}
}

/// <summary>
/// Base of the operations run by the weapon attack state the character is in; they do nothing
/// when it is in another state.
/// </summary>
public abstract class PlayerWeaponAttackOperation : Operation
{
	public override void Execute(Operator opr)
	{
		var state = ((CharacterOperator) opr).Owner.State.currentState as WeaponAttackState;
		if (state != null) {
			Execute(state);
		}
	}

	protected abstract void Execute(WeaponAttackState state);
}

public class PlayerStopOperation : PlayerWeaponAttackOperation
{
	protected override void Execute(WeaponAttackState state)
	{
		state.Stop();
	}
}

public class PlayerStartAttackOperation : PlayerWeaponAttackOperation
{
public	StageObjectBase	MainTarget;
public	Vector3	HitNormal;

	protected override void Execute(WeaponAttackState state)
	{
		state.StartAttack(MainTarget, HitNormal);
	}
}

public class PlayerStartRunningReboundOperation : PlayerWeaponAttackOperation
{
public	Vector3	NewDirection;
public	float	NewSpeed;
public	float	Distance;

	protected override void Execute(WeaponAttackState state)
	{
		state.StartRunningRebound(NewDirection, NewSpeed, Distance);
	}
}

public class PlayerStartComboLinkOperation : PlayerWeaponAttackOperation
{
public	Vector3	NewDirection;
public	float	NewSpeed;
public	float	Distance;
public	int	HitCharaId;

	protected override void Execute(WeaponAttackState state)
	{
		state.StartComboLink(NewDirection, NewSpeed, Distance, HitCharaId);
	}
}

public class PlayerStartKnockBackReboundOperation : PlayerWeaponAttackOperation
{
public	Vector3	NewDirection;
public	float	NewSpeed;
public	float	Duration;
public	bool	ReboundsBackward;

	protected override void Execute(WeaponAttackState state)
	{
		state.StartKnockBackRebound(NewDirection, NewSpeed, Duration, ReboundsBackward);
	}
}

/// <summary>
/// Plays a link skill with the hit ally, then runs the movement operation it wraps.
/// </summary>
public class PlayerStartLinkSkillOperation : PlayerWeaponAttackOperation
{
public	LinkSkillBase	Skill;
public	Player	Character;
public	Operation	Other;
public	bool	IsComboLink;

	protected override void Execute(WeaponAttackState state)
	{
		state.StartLinkSkill(Other, Skill, Character);
	}
}

public class PlayerChangeMoveOperation : PlayerWeaponAttackOperation
{
public	float	SpeedRate;
public	Vector3	MoveDir;

	protected override void Execute(WeaponAttackState state)
	{
		state.ChangeMove(SpeedRate, MoveDir);
	}
}

public class PlayerAddSkillPointsOperation : Operation
{
public	float	SkillPoints;

	public override void Execute(Operator opr)
	{
		var player = ((CharacterOperator) opr).Owner as Player;
		if (player != null) {
			player.Status.AddSkillPoint(SkillPoints);
		}
	}
}
