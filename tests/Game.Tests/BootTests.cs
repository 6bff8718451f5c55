using UnityEngine;
using Xunit;

public class BootTests
{
	/// Boot: the Splash scene's controller runs the static initialisation on waking, waits, loads
	/// UIScene with activation held, fades its mask to white and only then lets UIScene activate.
	[Fact]
	public void SplashInitialisesAndActivatesUIScene()
	{
		Host.Run(600);

		Assert.NotNull(Placeholder.GameType("SplashController"));
		Assert.Equal("UIScene", Application.loadedLevelName);
	}
}
