/*
 * Relays Unity animation events to C# events: each On* method is the event function an animation
 * clip calls, and it raises the matching event only if it has subscribers.
 */
using System;
using MonoBehaviour = UnityEngine.MonoBehaviour;

public class BallistaAnimationEventReceiver : MonoBehaviour
{
	public event Action TakeStrongShot;
	public event Action ReloadMachineGunShot;
	public event Action TakeMachineGunShot;
	public event Action EndMachineGunShot;

	void OnTakeStrongShot()
	{
		if (TakeStrongShot != null)
			TakeStrongShot();
	}
	
	void OnReloadMachineGunShot()
	{
		if (ReloadMachineGunShot != null)
			ReloadMachineGunShot();
	}
	
	void OnTakeMachineGunShot()
	{
		if (TakeMachineGunShot != null)
			TakeMachineGunShot();
	}
	
	void OnEndMachineGunShot()
	{
		if (EndMachineGunShot != null)
			EndMachineGunShot();
	}
}
