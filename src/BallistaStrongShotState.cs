using UnityEngine;

/// <summary>
/// The ballista's strong shot: it turns to its target and plays its shot, whose TakeStrongShot
/// event looses an arrow; the arrow flies to the target and hurts it, and the turn ends.
/// </summary>
public class BallistaStrongShotState : BallistaStateBase
{
	const float ARROW_TIME = 0.3f;

	/// <summary>Must be set before entering this state.</summary>
	public StageObjectBase Target;

	public new Ballista Owner { get { return (Ballista)base.Owner; } }

	public override void OnEnter()
	{
		base.OnEnter();
		Owner.AnimationEventReceiver.TakeStrongShot += Shoot;
		InvokeAfterCoroutineWithinSession(LookAtPoint(Target.CacheTrans.position, true),
			() => Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("StrongShot"), true));
	}

	public override void OnExit()
	{
		Owner.AnimationEventReceiver.TakeStrongShot -= Shoot;
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("StrongShot"), false);
		base.OnExit();
	}

	void Shoot()
	{
		Singleton<Sounds>.I.PlaySE(Owner.SEParam.GetClip(Owner.SEParam.Shot));
		var target = Target;
		var arrow = Owner.Arrow;
		// The arrow's head and shaft start inactive (see Ballista.Arrow).
		foreach (Transform part in arrow.transform) part.gameObject.SetActive(true);
		var start = Owner.GetComponent<BallistaBones>().Projectile.position;
		arrow.transform.position = start;
		arrow.transform.rotation = Quaternion.LookRotation(target.CacheTrans.position - start);
		// A straight flight.
		Fly(arrow.transform, new ParabolicCurve(start, target.CacheTrans.position, 0f), ARROW_TIME, arrow.transform.forward, () =>
		{
			Singleton<Sounds>.I.PlaySE(Owner.SEParam.GetClip(Owner.SEParam.Arrow));
			target.Operator.ExecuteOperations(Owner.CreateDamageOperation(target,
				Owner.GetParameter(Ballista.AttackNumbers.StrongShot, 0), arrow.transform.forward));
			Destroy(arrow);
			Owner.Operator.ExecuteOperations(new CharacterStateOperation(), new FinishTurnOperation());
		});
	}
}
