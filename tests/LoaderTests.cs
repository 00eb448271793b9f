using UnityEngine;
using Xunit;

public class LoaderTests
{
	[Fact]
	public void LoaderCountsUpThenOpensTheGameScene()
	{
		Harness.StartServer();
		System.Environment.SetEnvironmentVariable("GAME_SERVER", Harness.url);
		Host.Boot(System.IO.Directory.CreateTempSubdirectory("quiz").FullName);
		Host.Run("wait 0.05");
		Assert.Equal("loader", Application.loadedLevelName);
		Assert.Contains("loader_counter: %", Host.Run("look"));
		Host.Run("wait 1");
		Assert.Equal("game", Application.loadedLevelName);
		Assert.Contains("MainMenu (open)", Host.Run("look"));
		Assert.Equal(0, Engine.errors);
	}
}
