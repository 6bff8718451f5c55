/*
 * Plays child actions in order, handing each its owner and parameter.
 */
using System.Collections;
using UnityEngine;

public class SerialActionPlayer : CharacterActionBase
{
	[SerializeField]
	private CharacterActionBase[] characterActions;

	private CharacterActionBase currentAction;

	private Coroutine PlayCoroutine(CharacterActionBase act)
	{
		currentAction = act;
		return act.SetOwner(owner).SetParam(parameter).Play();
	}

	protected override IEnumerator ActionRoutine()
	{
		// Select is lazy, so each child starts only after the previous coroutine has been waited
		// on. This keeps currentAction on the running child for OnStop.
		foreach (Coroutine t in System.Linq.Enumerable.Select<CharacterActionBase, Coroutine>(characterActions, (CharacterActionBase c) => PlayCoroutine(c)))
		{
			if (t != null)
			{
				yield return t;
			}
		}
	}

	protected override void OnStop()
	{
		if (currentAction != null)
		{
			currentAction.Stop();
		}
	}
}
