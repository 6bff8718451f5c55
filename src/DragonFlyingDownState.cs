/*
 * Brings the dragon down from MaxHeight to the ground along an eased curve. Callers set NextState,
 * and optionally FinishTurn, MaxHeight and FlyingDownSpeed, before entering; OnExit restores their
 * defaults. OnEnter starts three coroutines: FlyDown until progress reaches 1, Shockwave once
 * height falls to 1.5, and Finish at full progress.
 */
using UnityEngine;
using iT = iTween;

public class DragonFlyingDownState : State<CharacterBase>
{

	private const float _defaultMaxHeight = 5f;
	private const float _defaultFlyingDownSpeed = 0.25f;

	/// <summary>
	/// Only the x of the sampled point is used, as a fraction of MaxHeight, going from 1 to 0.
	/// </summary>
	private static readonly Vector3[] _flyingDownTweenPath = new Vector3[]
	{
		Vector3.one * 1f
		, Vector3.one * 0.9f
		, Vector3.one * 0.5f
		, Vector3.one * 0.25f
		, Vector3.one * 0f
	};

	public bool FinishTurn = false;

	private float _flyingDownProgress = 0f;

	public float MaxHeight = _defaultMaxHeight;
	/// <summary>
	/// Progress per second; at 0.25 the descent takes 4 seconds.
	/// </summary>
	public float FlyingDownSpeed = _defaultFlyingDownSpeed;

	public Logic_Character_State.STATE NextState = Logic_Character_State.STATE.NONE;

	public Dragon Owner { get { return (Dragon)base.Owner; } }

	public override void OnEnter()
	{
		_flyingDownProgress = 0f;
		Owner.CameraController.AddTarget(Owner);
		Owner.CameraController.StartDolly();
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Fly"), true);

		UnityUtils.InvokeWhile(this, () => _flyingDownProgress < 1f, FlyDown);
		UnityUtils.InvokeAfterCoroutine(this
			, UnityUtils.WaitUntil(this, () => Owner.CacheTrans.position.y <= 1.5f)
			, Shockwave);
		UnityUtils.InvokeAfterCoroutine(this
			, UnityUtils.WaitUntil(this, () => _flyingDownProgress >= 1f)
			, Finish);
	}

	public override void OnExit()
	{
		Owner.CameraController.StopDolly();
		NextState = Logic_Character_State.STATE.NONE;
		FinishTurn = false;
		MaxHeight = _defaultMaxHeight;
		FlyingDownSpeed = _defaultFlyingDownSpeed;
	}

	private void FlyDown()
	{
		_flyingDownProgress += FlyingDownSpeed * Time.deltaTime;
		_flyingDownProgress = Mathf.Clamp01(_flyingDownProgress);
		// Example: progress 0.5 samples the curve near 0.5, so with MaxHeight 5 the dragon is
		// about 2.5 high.
		Owner.CacheTrans.position = Owner.CacheTrans.position.YReplacedBy(
			iT.PointOnPath(_flyingDownTweenPath, _flyingDownProgress).x * MaxHeight);
	}

	private void Shockwave()
	{
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Fly"), false);
		Owner.Shockwave(true);
	}

	private void Finish()
	{
		// NONE means no caller chose a follow-up state; the error is logged and the state is not
		// changed.
		if (NextState == Logic_Character_State.STATE.NONE)
		{
			Debug.LogError("NextState is NONE.", this);
			return;
		}
		
		if (FinishTurn)
		{
			Owner.Operator.ExecuteOperations(new FinishTurnOperation());
		}

		Owner.State.Change(NextState);
	}
}
