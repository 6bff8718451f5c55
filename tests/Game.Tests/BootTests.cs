using System;
using UnityEngine;
using Xunit;

public class BootTests
{
	/// Boot: the Splash scene's controller runs the static initialisation on waking, waits, loads
	/// UIScene with activation held, fades its mask to white and then lets UIScene activate.
	/// The classes are reached by name because SplashController and StaticInitializer stay out of
	/// the build until the co-op packet table that StaticInitializer starts compiles.
	[Fact(Skip = "SplashController and StaticInitializer are left out of the build (see README)")]
	public void SplashInitialisesThenActivatesUIScene()
	{
		Host.Run(600);

		Type packets = Type.GetType("Coop_Model_OperationPacket, Game", true);
		Assert.True((bool)packets.GetProperty("IsInitialized").GetValue(null));
		Assert.Equal("UIScene", Application.loadedLevelName);
	}
}
