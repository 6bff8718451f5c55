using System.Collections;
using UnityEngine;

/// <summary>
/// Rotates the owner to face the target position over the configured time, and does nothing when no
/// target parameter is set.
/// </summary>
public class LookTarget : CharacterActionBase
{
	[SerializeField]
	private float time = 0.46f;

	private IHaveTarget targetHolder
	{
		get
		{
			return parameter as IHaveTarget;
		}
	}

	protected override IEnumerator ActionRoutine()
	{
		if (targetHolder != null)
		{
			yield return owner.RotateTo(Quaternion.LookRotation(targetHolder.target - owner.CacheTrans.position), time);
		}
		yield break;
	}
}
