/*
 * Base for coroutine-driven monster actions. SetOwner and SetParam chain before Play, which starts
 * a runner that steps the subclass's ActionRoutine by hand.
 */
using System.Collections;
using UnityEngine;

public abstract class CharacterActionBase : MonoBehaviour
{
	private IEnumerator runningRoutine;

	protected Monster owner { get; private set; }

	protected object parameter { get; private set; }

	protected abstract IEnumerator ActionRoutine();

	public CharacterActionBase SetOwner(Monster owner)
	{
		this.owner = owner;
		return this;
	}

	public CharacterActionBase SetParam(object parameter)
	{
		this.parameter = parameter;
		return this;
	}

	public Coroutine Play()
	{
		return StartCoroutine(ActionRoutineRunner());
	}

	/// <summary>
	/// Nulling runningRoutine makes the runner loop exit at its next step, so a stop takes effect
	/// after whatever the routine is yielding on. OnStop then lets subclasses stop their children.
	/// </summary>
	public void Stop()
	{
		runningRoutine = null;
		OnStop();
	}

	protected virtual void OnStop()
	{
	}

	private IEnumerator ActionRoutineRunner()
	{
		runningRoutine = ActionRoutine();
		while (runningRoutine != null && runningRoutine.MoveNext())
		{
			yield return runningRoutine.Current;
		}
	}
}
