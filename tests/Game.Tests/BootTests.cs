using System;
using UnityEngine;
using Xunit;

public class BootTests
{
	/// Boot: the Splash scene's controller runs the static initialisation on waking, waits, loads
	/// UIScene with activation held, fades its mask to white and then lets UIScene activate.
	static void Boot()
	{
		Host.Run(600);

		Assert.True(Coop_Model_OperationPacket.IsInitialized);
		Assert.Equal("UIScene", Application.loadedLevelName);
	}

	[Fact]
	public void SplashInitialisesThenActivatesUIScene()
	{
		Isolated.Run(typeof(BootTests), nameof(Boot));
	}
}
