using System;

public static class IntHelper
{
	/// <summary>
	/// Calls action with 0, 1, ... count - 1.
	/// </summary>
	public static void Times(int count, Action<int> action)
	{
		for (int i = 0; i < count; i++) action(i);
	}
}
