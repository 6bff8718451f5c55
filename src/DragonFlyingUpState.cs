using Object = UnityEngine.Object;
using UnityEngine;
using System.Collections;
using iT = iTween;

/// <summary>
/// Lifts the dragon to MaxHeight on an eased curve while knocking it along MoveVelocity's
/// direction. Its shockwave, timed to the FLYING_FLAP state, damages every living non-reserve
/// friend. Once the rise is complete and FLYING_IDLE plays, Finish changes to NextState after 0.5
/// seconds. Callers set NextState, and optionally MaxHeight, FlyingUpSpeed and MoveVelocity, before
/// entering; OnExit restores the defaults for all but NextState, which Finish clears itself.
/// </summary>
public class DragonFlyingUpState : State<CharacterBase>
{

	private const float _defaultMaxHeight = 5f;
	private const float _defaultFlyingUpSpeed = 1f;

	/// <summary>
	/// Fraction of MaxHeight by progress: quick rise at first, then easing into the top.
	/// </summary>
	private static readonly Vector3[] _flyingUpTweenPath = new Vector3[]
	{
		Vector3.one * 0f
		, Vector3.one * 0.5f
		, Vector3.one * 0.8f 
		, Vector3.one * 0.9f
		, Vector3.one * 0.95f 
		, Vector3.one * 1f
	};

	private float _flyingUpProgress;
	
	public float MaxHeight = _defaultMaxHeight;
	public float FlyingUpSpeed = _defaultFlyingUpSpeed;
	public Logic_Character_State.STATE NextState = Logic_Character_State.STATE.NONE;

	/// <summary>
	/// Only the direction matters because it is normalized; left at zero, the dragon is not pushed
	/// and does not turn.
	/// </summary>
	public Vector3 MoveVelocity = Vector3.zero;

	public Dragon Owner { get { return (Dragon)base.Owner; } }

	public override void OnEnter()
	{
		_flyingUpProgress = 0f;
		Owner.StopRigidbody();
		Owner.UnfreezeRigidbody();
		
		// Knockback speed eases from 10 to 0 over one second along the normalized MoveVelocity.
		iT.ValueTo(Owner.gameObject, new Hashtable
		{
			{"name", "knock_back"},
			{"from", 10f},
			{"to", 0f},
			{"time", 1.0f},
			{"onupdate", (System.Action<float>)(currentSpeed =>
			{
				Owner.CacheRigidbody.velocity = MoveVelocity.normalized * currentSpeed;
			})},
			{ "easetype", iT.EaseType.easeInOutQuart }
		});
		
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Fly"), true);

		UnityUtils.InvokeAfterCoroutine(this
			, UnityUtils.WaitUntil(this, () => Owner.Animation.AnimatorStateInfo.tagHash == AnimatorHashes.GetHash("FLYING_FLAP"))
			, Shockwave);
		
		if (MoveVelocity != Vector3.zero)
		{
			UnityUtils.InvokeAfterSeconds(this, 0.2f, () =>
			{
				// Turns to face opposite the direction of travel, 0.2 seconds after starting.
				Owner.RotateTo(Quaternion.LookRotation(-MoveVelocity), 0.5f);
			});
		}

		UnityUtils.InvokeWhile(this, () => _flyingUpProgress < 1f, FlyUp);
		UnityUtils.InvokeAfterCoroutine(this
			, UnityUtils.WaitUntil(this, () => _flyingUpProgress >= 1f && Owner.Animation.AnimatorStateInfo.tagHash == AnimatorHashes.GetHash("FLYING_IDLE"))
			, Finish);

		Owner.CameraController.AddTarget(Owner);
		Owner.CameraController.StartDolly();
	}

	public override void OnExit()
	{
		MaxHeight = _defaultMaxHeight;
		FlyingUpSpeed = _defaultFlyingUpSpeed;
		MoveVelocity = Vector3.zero;
		Owner.StopRigidbody();
		Owner.FreezeRigidbody();
		Owner.CameraController.StopDolly();
	}

	private void Shockwave()
	{
		Owner.EffectPlayer.PlayEffectOneShot("SHOCKWAVE",
			Owner.CacheTrans.position.ProjectOnPlane(Vector3.up));

		// Every living non-reserve friend is hit, whatever its distance from the dragon.
		var inspectionTargets = StageObjectManager.I.NonReserveCharacters.Friends().Alive();
		
		foreach (var target in inspectionTargets)
		{
			var operation = Owner.CreateDamageOperation(target, 0, null, 5.0f, 2.0f);
			target.Operator.ExecuteOperations(operation);
		}
	}

	private void FlyUp()
	{
		// At the default speed of 1, the rise takes one second.
		_flyingUpProgress += FlyingUpSpeed * Time.deltaTime;
		_flyingUpProgress = Mathf.Clamp01(_flyingUpProgress);

		Owner.CacheTrans.position = Owner.CacheTrans.position.YReplacedBy(
			iT.PointOnPath(_flyingUpTweenPath, _flyingUpProgress).x * MaxHeight);
	}

	private void Finish()
	{
		// NextState is cleared after the change, so the next entry needs it set again or Finish
		// logs an error.
		UnityUtils.InvokeAfterSeconds(this, 0.5f, () =>
		{
			if (NextState == Logic_Character_State.STATE.NONE)
			{
				Debug.LogError("NextState is NONE.", this);
				return;
			}
			
			Owner.State.Change(NextState);
			NextState = Logic_Character_State.STATE.NONE;
		});
	}
}
