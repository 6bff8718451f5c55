/*
 * Chains callback-based calls: each link runs its method, and when the callback's value passes the
 * predicate, it starts the next link.
 */
using System;

public class ChainedAction<T>
{
	private bool invokeable;
	private System.Action myAction;
	private System.Action next;
	public ChainedAction(System.Action<LocalCacheOneCallback<T>> method, Func<T, bool> action, bool invoke = true)
	{
		myAction = () => method(x =>
		{
			if (action(x))
			{
				if (next != null)
					next();
				invokeable = true;
			}
		});
		if (invoke)
			Invoke();
	}
	public ChainedAction<_T> Next<_T>(System.Action<LocalCacheOneCallback<_T>> method, Func<_T, bool> action)
	{
		// The next link starts at once if this one has already succeeded; otherwise it waits for
		// this link's callback.
		ChainedAction<_T> nextAction = new ChainedAction<_T>(method, action, invokeable);
		next = () => nextAction.Invoke();
		return nextAction;
	}
	void Invoke()
	{
		myAction();
	}
}
