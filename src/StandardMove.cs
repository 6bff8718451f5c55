/*
 * Moves the owner toward a target position at a fixed speed and stops polling after 15 seconds.
 * The straight-line distance to the target is passed to StartMove.
 */
using System.Collections;
using UnityEngine;

public class StandardMove : CharacterActionBase
{
	[SerializeField]
	private float moveSpeed = 15f;

	private const float timeouttime = 15f;

	private float timer;

	private IHaveTarget targetHolder
	{
		get
		{
			return parameter as IHaveTarget;
		}
	}

	protected override IEnumerator ActionRoutine()
	{
		if (targetHolder == null)
		{
			yield break;
		}
		owner.Move.StartMove(moveSpeed, Vector3.Distance(targetHolder.target, owner.CacheTrans.position));
		timer = 0f;
		yield return null;
		while (owner.Move.UpdateMove())
		{
			// The first frame after StartMove is not counted toward the timeout.
			yield return null;
			timer += Time.deltaTime;
			if (timer >= timeouttime)
			{
				break;
			}
		}
	}

	protected override void OnStop()
	{
	}
}
