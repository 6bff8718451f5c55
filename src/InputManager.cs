using UnityEngine;

/// <summary>
/// Scene-wide input: the lock that any holder (a menu, the tutorial, the battle between phases)
/// takes to stop touch input until it lets go.
/// </summary>
public class InputManager : Singleton<InputManager>
{
	private Locker m_InputLock = new Locker();

	public Locker InputLock
	{
		get { return m_InputLock; }
	}

	protected override void Initialize()
	{
	}
}
