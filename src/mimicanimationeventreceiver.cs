/*
 * Relays four parameterless callbacks to public events. Each private On method raises its matching
 * event only when a handler is attached, so a callback with no subscribers does nothing. Mimic
 * attaches one of these to its model on initialization and exposes it as AnimationEventReceiver.
 */
using System;

public class MimicAnimationEventReceiver : UnityEngine.MonoBehaviour
{
	public event Action TakeStrongShot;

	public event Action ReloadMachineGunShot;

	public event Action TakeMachineGunShot;

	public event Action EndMachineGunShot;

	private void OnTakeStrongShot()
	{
		if ( this.TakeStrongShot != null )
		{
			this.TakeStrongShot();
		}
	}

	private void OnReloadMachineGunShot()
	{
		if ( this.ReloadMachineGunShot != null )
		{
			this.ReloadMachineGunShot();
		}
	}

	private void OnTakeMachineGunShot()
	{
		if ( this.TakeMachineGunShot != null )
		{
			this.TakeMachineGunShot();
		}
	}

	private void OnEndMachineGunShot()
	{
		if ( this.EndMachineGunShot != null )
		{
			this.EndMachineGunShot();
		}
	}
}
