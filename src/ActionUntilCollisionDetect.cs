/*
 * Runs a main action until the collision notifier reports a hit, then optionally runs a follow-up
 * action. ActionRoutine registers with the notifier before playing the main action.
 * OnCollisionDetected sets a flag and stops the main action, which ends its Play coroutine and
 * lets ActionRoutine branch to the detect action. currentAction tracks which child OnStop must
 * stop.
 */
using System.Collections;
using UnityEngine;

public class ActionUntilCollisionDetect : CharacterActionBase, ICollisionDetectorObserver, IComponentInterface
{
	[SerializeField]
	private CollisionDetectEventNotifier notifier;

	[SerializeField]
	private CharacterActionBase mainAction;

	[SerializeField]
	private CharacterActionBase detectAction;

	private CharacterActionBase currentAction;

	private bool isCollisionDetected;

	protected override IEnumerator ActionRoutine()
	{
		isCollisionDetected = false;
		notifier.Register(this);
		currentAction = mainAction;
		mainAction.SetOwner(owner);
		yield return mainAction.Play();
		if (isCollisionDetected && detectAction != null)
		{
			currentAction = detectAction;
			detectAction.SetOwner(owner);
			yield return detectAction.Play();
		}
		currentAction = null;
	}

	protected override void OnStop()
	{
		if (currentAction != null)
		{
			currentAction.Stop();
		}
		notifier.Unregister(this);
	}

	public void OnCollisionDetected(CollisionDetector detector, CharacterCollisionInfo info)
	{
		isCollisionDetected = true;
		mainAction.Stop();
		notifier.Unregister(this);
	}
}
