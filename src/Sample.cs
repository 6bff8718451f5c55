using UnityEngine;

public class WolfSoul : StageGimmickBase, IGlobalTurnEndHandler
{
	public const float RADIUS = 1f;
	private const float GroundedHeight = 0.75f;

	public UnityEngine.GameObject Model;
	/// <summary>
	/// Starts false and is set true by the first FallDown, so the fall plays at most once per soul,
	/// on the first global turn end after Init.
	/// </summary>
	private bool isGrounded = false;

	public Wolf Owner
	{
		get
		{
			return (Wolf)base.Owner;
		}
	}

	protected override bool ShowHPRing
	{
		get
		{
			return true;
		}
	}

	protected override bool ShowDamageNumber
	{
		get
		{
			return false;
		}
	}

	protected override bool CanKnockBack
	{
		get
		{
			return false;
		}
	}

	protected override bool IsDestroyable
	{
		get
		{
			return true;
		}
	}

	protected override string modelParentPath
	{
		get
		{
			return "Model";
		}
	}

	public override void Init(CharacterBase owner, GIMMICK_TYPE type, GimmickResource resource)
	{
		m_GimmickType = type;
		MaxHP = (HP = 1);
		InitOperator(true);
		base.Init(owner, type, resource);
		// Kill removes this entry again, so the owner's Souls list loses each soul that is killed.
		Owner.Souls.Add(this);
		StageObjectManager.I.AddStageObject(this);
		// GroundedHeight is also the fall target, so the model starts at grounded height.
		Model.transform.localPosition = Vector3Utils.YReplacedBy(Model.transform.localPosition, GroundedHeight);
	}

	public override void Kill(CharacterBase attacker)
	{
		Owner.Souls.Remove(this);
		base.Kill(attacker);
	}

	public void OnGlobalTurnEnd()
	{
		if (!isGrounded)
		{
			FallDown();
		}
	}

	private void FallDown()
	{
		isGrounded = true;
		// Activates the object so that the model and its tweens are shown even if the object was
		// inactive.
		this.gameObject.SetActive(true);
		// The model is parented to this soul so that the local tween targets below are measured
		// from the soul's own position.
		Model.transform.parent = this.transform;
		// Stops any tween still running on the model so it cannot compete with the new move and
		// scale tweens.
		iTween.Stop(Model);
		// Both tweens run for 0.4 seconds with the same easing, so the model reaches local (0,
		// GroundedHeight, 0) and scale (1, 1, 1) together.
		iTween.MoveTo(Model, iTween.Hash(new object[12] { "isLocal", true, "x", 0f, "y", GroundedHeight, "z", 0f, "time", 0.4f, "easetype", iTween.EaseType.easeInOutCirc }));
		iTween.ScaleTo(Model, iTween.Hash(new object[12] { "isLocal", true, "x", 1f, "y", 1f, "z", 1f, "time", 0.4f, "easetype", iTween.EaseType.easeInOutCirc }));
	}
}
public class BallistaMetalParameter : MonsterParameter
{
	public float DamageRate;

	public float ComboDamageRate;

	public int FrontHp;

	public int BackHp;

	public int RightHp;

	public int LeftHp;

	public float Crush;

	public float Slash;

	public float Thrust;

	public float Blow;

	public float Magic;
}
public class BatParameter : MonsterParameter
{
	public float SonicAttackThreshold = 7f;

	public float SonicAttackCentralAngle = 30f;
}
public class BeeParameter : MonsterParameter
{
	public int WorkerNum;

	public float WorkerSpeed;

	public float QueenRange;

	public float QueenSpeed;

	public float QueenHeight = 3f;

	public int CompleteHomeTurnNum = 5;
}
public class BlockParameter : GimmickTypeParameter
{
	public int HP;

	public int Defense;

	public int BraveSkillResist;

	public int SlingSkillResist;

	public float ColliderRadius = 0.5f;
}
public class BombParameter : MonsterParameter
{
}
public class BoosterParameter : GimmickTypeParameter
{
	public float ReflectRate;

	public float VictoryRate;
}
public class BullParameter : MonsterParameter
{
}
