/*
 * Waits until the owner's current animator state has the given tag and has reached at least the
 * given normalized time, checking once per frame.
 */
using System.Collections;
using UnityEngine;

public class AnimatorTimeWait : CharacterActionBase
{
	[SerializeField]
	private string tagName;

	[SerializeField]
	private float normalizedTime;

	protected override IEnumerator ActionRoutine()
	{
		int hash = AnimatorHashes.GetHash(tagName);
		AnimatorStateInfo info = owner.Animation.AnimatorStateInfo;
		while (info.tagHash != hash || info.normalizedTime < normalizedTime)
		{
			info = owner.Animation.AnimatorStateInfo;
			yield return null;
		}
	}
}
