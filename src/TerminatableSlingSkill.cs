/*
 * Lets a continuous sling skill hold off finishing until every registered context has been
 * finalized and every LockFinish call has been matched by UnlockFinish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class TerminatableSlingSkill : SlingSkillBase
{
	private int m_dontFinishLock;

	private Dictionary<object, Action<bool>> m_Contexts = new Dictionary<object, Action<bool>>();
	private Action<bool> m_Finalizers = (bool x) => {};

	public override SKILL_LAUNCH_TYPE LaunchType
	{
		get { return SKILL_LAUNCH_TYPE.CONTINUOUS; }
	}

	protected virtual bool IsReadyForFinish
	{ get { return m_Contexts.Count == 0 && m_dontFinishLock == 0; } }
	
	protected void LockFinish()
	{
		++m_dontFinishLock;
	}

	protected void UnlockFinish()
	{
		--m_dontFinishLock;
	}
	
	public override void Terminate()
	{
		// The keys are copied first because FinishChild removes entries while looping; each
		// finalizer receives true.
		foreach(var context in m_Contexts.Keys.ToArray())
		{
			FinishChild(context, true);//第２引数abortはリセットで無理やり中断させるかどうか
		}
	}
	/*終了処理を行うために登録する*/
	protected void RegisterFinalizer(object context, Action<bool> finalizer)
	{
		Debug.LogWarning("start");
		// A second registration for the same context replaces its finalizer.
		m_Contexts[context] = finalizer;
	}
	
	private void FinishChild(object context, bool aborted)
	{
		Action<bool> finalizer;
		// Unknown or already finished contexts are ignored, so finishing the same context twice
		// does nothing.
		if(m_Contexts.TryGetValue(context, out finalizer))
		{
			finalizer(aborted);
			m_Contexts.Remove(context);
		}
	}

	/// <summary>
	/// Returns a callback that aborts the context later; GetCompleter returns one that finishes it
	/// normally.
	/// </summary>
	protected Action GetAborter(object context)
	{
		return () => FinishChild(context, true);
	}
	protected Action GetCompleter(object context)
	{
		return () => FinishChild(context, false);
	}
}
