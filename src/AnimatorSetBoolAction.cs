/*
 * Sets one animator bool, found by its hashed parameter name, to the configured value and finishes
 * at once.
 */
using System.Collections;
using UnityEngine;

public class AnimatorSetBoolAction : CharacterActionBase
{
	[SerializeField]
	private string parameterName;

	[SerializeField]
	private bool value;

	protected override IEnumerator ActionRoutine()
	{
		owner.CacheAnimator.SetBool(AnimatorHashes.GetHash(parameterName), value);
		yield break;
	}
}
