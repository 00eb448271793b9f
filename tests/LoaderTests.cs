using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Harness;

public class LoaderTests
{
	[Fact]
	public void LoaderCountsUpThenOpensTheGameScene()
	{
		StartServer();
		System.Environment.SetEnvironmentVariable("GAME_SERVER", url);
		Host.Boot(Directory.CreateTempSubdirectory("quiz").FullName);
		// 0.05 s is short enough to still find the loader scene; a further second reaches the game
		// scene.
		Host.Run("wait 0.05");
		Assert.Equal("loader", Application.loadedLevelName);
		Assert.Contains("loader_counter: %", Look());
		Host.Run("wait 1");
		Assert.Equal("game", Application.loadedLevelName);
		Assert.Contains("MainMenu (open)", Look());
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void QuestionsDownloadedCachedReadOfflineAndFetchedOnlyOnANewCrc()
	{
		string dir = Boot(), data = Path.Combine(dir, "Data") + "/", crc = PlayerPrefs.GetString("questionCrc");
		Assert.Contains("data saved", Engine.log);
		Assert.True(File.Exists(data + "data") && new[] { 1, 2, 3, 4 }.All(i => File.Exists(data + "q" + i + ".png")));
		Assert.Equal(8, crc.Length);
		Assert.Equal(0, Engine.errors);
		Boot(dir: dir);
		Assert.Contains(Engine.log, l => l.EndsWith("/question/YOUR_APP_ID/" + crc));
		Assert.Contains("timely", Engine.log);
		Assert.DoesNotContain("data saved", Engine.log);
		Assert.Equal(0, Engine.errors);
		// Spoiling the cached file makes the game save a download again, though the crc is
		// unchanged.
		File.WriteAllText(data + "data", "not the questions");
		Boot(dir: dir);
		Assert.Contains("data saved", Engine.log);
		Assert.Equal(0, Engine.errors);
		Boot(false, dir);
		Assert.Contains("game_question: The Sun is a star.", Run("tap main_easy_btn", "tap level-1-easy", "wait 1", "look"));
		Assert.Equal(0, Engine.errors);
		Boot(false);
		Assert.Contains("popup_text: No Internet Connection\n  tap: popup_try_btn", Look());
		Run("tap popup_try_btn", "wait 2");
		Assert.Equal(2, Engine.log.Count(l => l == "request internet"));
		Assert.Equal(0, Engine.errors);
	}
}
