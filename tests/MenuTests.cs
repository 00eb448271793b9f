/*
 * Drives the main menu through the harness, booting a game in each test. It covers ring turning by
 * swipe and drag, each ring button's menu and back button, reset, level pages on the paging
 * server, settings kept over a reboot in the same folder, profile figures, menu music and sounds,
 * and the button punch scale. Every test ends by requiring no logged errors.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Harness;

public class MenuTests
{
	/// <summary>
	/// The ring button whose x scale magnitude exceeds 1 is taken as the front one; First throws if
	/// none does.
	/// </summary>
	static string Front() { return MainMenu.Instance.menuRingScript.buttonArr.First(b => Math.Abs(b.transform.localScale.x) > 1).name; }
	/// <summary>
	/// Counts a level row's fully opaque stars; GameObject.Find gives null for an absent row, so
	/// this then throws.
	/// </summary>
	static int Stars(string row) { return GameObject.Find(row).GetComponent<LevelRow>().starSpriteRendererArr.Count(s => s.color.a == 1); }

	[Fact]
	public void RingTurnsByDragAndSwipeEachButtonOpensItsMenuAndResetClears()
	{
		Boot();
		Assert.Equal("main_settings_btn", Front());
		Run("swipe left", "wait 0.5");
		Assert.Equal("main_easy_btn", Front());
		// Through the stub, -300 is ten moves of -30 pixels, leaving medium in front with the ring
		// at 60 degrees, compared to whole degrees.
		Run("drag -300", "wait 1");
		Assert.Equal("main_medium_btn", Front());
		Assert.Equal(60, MainMenu.Instance.menuRingScript.transform.rotation.eulerAngles.z, 0);
		Assert.Equal("main_medium_btn", MainMenu.Instance.SandUIScript.transform.parent.name);
		Run("swipe left", "wait 0.5");
		Assert.Equal("main_hard_btn", Front());
		// a character chosen again runs one pop-up loop, which first moves it 5.3 s or more after the choice
		CharMenuAnimation ch = MainMenu.Instance.charMenuAnimationScript;
		ch.start(0);
		Run("wait 3");
		ch.start(0);
		ch.luffyGO.transform.localPosition = new Vector3(0, 0.5f, 0);
		// The first choice's 5.3 s passes before this check at 8.2 s, so a y still at 0.5 shows
		// the delay counts from the second choice.
		Run("wait 5.2");
		Assert.Equal(0.5f, ch.luffyGO.transform.localPosition.y);
		// Each entry is the button suffix, a text the look output must contain, and the back
		// button's prefix: "shop ShopMenu shop" taps main_shop_btn, expects ShopMenu, then taps
		// shop_back_btn.
		foreach (string p in new[] { "easy level-1-easy level", "medium level-1-medium level", "hard level-1-hard level", "shop ShopMenu shop",
			"leaderboard LeaderboardMenu leaderboard", "settings SettingsMenu settings", "profile ProfileMenu profile" })
		{
			string[] a = p.Split(' ');
			Assert.Contains(a[1], Run("tap main_" + a[0] + "_btn", "look"));
			Assert.StartsWith("MainMenu (open)", Run("tap " + a[2] + "_back_btn", "look").Trim());
		}
		PlayerPrefs.SetInt("money", 500);
		PlayerPrefs.SetInt("level-easy", 2);
		Run("tap reset_btn", "wait 1");
		Assert.False(PlayerPrefs.HasKey("money") || PlayerPrefs.HasKey("level-easy"));
		Assert.Equal(2, Engine.log.Count(l => l == "Analytics screen: main"));
		Assert.Contains("MainMenu (open)", Look());
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void LevelPagesByArrowsAndSwipeShowLockedOpenAndNextLevelsWithStars()
	{
		Boot(server: PagingServer());
		// The paging server gives 45 easy levels; progress is at 21, with stars on 20 and 21.
		// Pages hold 20 levels, so level 21 starts page 2 of 3.
		PlayerPrefs.SetInt("level-easy", 21);
		PlayerPrefs.SetInt("level-20-easy", 3);
		PlayerPrefs.SetInt("level-21-easy", 2);
		string l = Run("tap main_easy_btn", "wait 1", "look");
		Assert.Equal(new Vector3(-1.5f, 2.6f, -1), GameObject.Find("level-21-easy").transform.localPosition);
		Assert.Contains("level_page: 2/3\n  number: 21\n  number: 22\n  tap: level_arrowLeft level_arrowRight level_back_btn level-21-easy level-22-easy\n", l);
		Assert.Equal(2, Stars("level-21-easy"));
		Assert.Equal(0, Stars("level-22-easy"));
		l = Run("tap level_arrowLeft", "look");
		Assert.Contains("level_page: 1/3\n  number: 20\n  tap: level_arrowRight level_back_btn level-20-easy", l);
		Assert.Equal(3, Stars("level-20-easy"));
		l = Run("swipe left", "wait 1", "tap level_arrowRight", "look");
		// Page 3 holds levels 41 to 45, the five LevelRow objects, and lists no numbers or level
		// taps.
		Assert.Contains("level_page: 3/3\n  tap: level_arrowLeft level_back_btn\n", l);
		Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<LevelRow>().Length);
		Assert.Contains("level_page: 2/3", Run("swipe right", "wait 1", "look"));
		Assert.Contains("game_question_sub: 1/5", Run("tap level-22-easy", "wait 1", "look"));
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void SettingsTogglesSilenceTheGameAndAreKept()
	{
		string dir = Boot();
		Run("tap main_settings_btn", "tap settings_sound_btn", "tap settings_music_btn");
		Assert.False(AudioController.Instance.mainMenuAudio.isPlaying);
		Assert.Equal(0, PlayerPrefs.GetInt("isSoundToggle") + PlayerPrefs.GetInt("isMusicToggle"));
		// A reboot in the same folder must restore both toggles as off. Opening shop and settings
		// must then start no music or sound, so lastClip stays null.
		Boot(dir: dir);
		SettingsMenu s = SettingsMenu.Instance;
		AudioController a = AudioController.Instance;
		Assert.True(s.soundSpriteRenderer.sprite == s.offSprite && s.musicSpriteRenderer.sprite == s.offSprite);
		Run("tap main_shop_btn", "tap shop_back_btn", "tap main_settings_btn");
		Assert.False(a.mainMenuAudio.isPlaying || a.menuShopAudio.isPlaying);
		Assert.Null(a.audioSource.lastClip);
		Run("tap settings_sound_btn", "tap settings_music_btn");
		Assert.True(a.mainMenuAudio.isPlaying && s.soundSpriteRenderer.sprite == s.onSprite);
		Assert.Equal(2, PlayerPrefs.GetInt("isSoundToggle") + PlayerPrefs.GetInt("isMusicToggle"));
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void ProfileShowsNameMoneyAndHighScore()
	{
		Boot();
		PlayerPrefs.SetInt("money", 1234);
		PlayerPrefs.SetFloat(PlayerPrefs.GetString("highScoreName"), 4321);
		Assert.Contains("profile_name: You\n  profile_money: 1234\n  profile_high_score: 4321\n  tap: profile_back_btn", Run("tap main_profile_btn", "look"));
		Assert.Contains("MainMenu (open)", Run("tap profile_back_btn", "look"));
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void EachMenuPlaysItsMusicAndSounds()
	{
		Boot();
		AudioController a = AudioController.Instance;
		Func<string> clip = () => a.audioSource.lastClip.name;
		Assert.True(a.mainMenuAudio.isPlaying);
		Run("tap main_shop_btn");
		Assert.True(a.menuShopAudio.isPlaying && !a.mainMenuAudio.isPlaying);
		Assert.Equal("buttonDown", clip());
		Run("tap shop_back_btn", "tap main_settings_btn");
		Assert.True(a.mainMenuAudio.isPlaying && !a.menuShopAudio.isPlaying);
		Run("tap settings_back_btn", "tap main_leaderboard_btn", "tap leaderboard_country_normal_fb_btn");
		Assert.Equal("leaderboardButtonDown", clip());
		Run("tap leaderboard_back_btn", "tap main_easy_btn");
		// Opening a difficulty plays popupOpen and starting a level plays questionOpen, while the
		// main menu music keeps playing.
		Assert.Equal("popupOpen", clip());
		Run("tap level-1-easy", "wait 1");
		Assert.Equal("questionOpen", clip());
		Assert.True(a.mainMenuAudio.isPlaying);
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void ButtonsPunchWhenPressedAndSettleAtTheirRestScale()
	{
		Boot();
		Run("tap main_settings_btn");
		Transform b = GameObject.Find("settings_sound_btn").transform;
		AudioController.Instance.audioSource.lastClip = null;
		FingerGestures.Tap(b.name);
		Run("wait 0.1");
		// 0.1 s after the tap, the scale differs from 1 at two decimals; by 0.8 s it is back to 1
		// at three.
		Assert.NotEqual(1, b.localScale.x, 2);
		Assert.Equal("buttonDown", AudioController.Instance.audioSource.lastClip.name);
		Run("wait 0.7");
		Assert.Equal(1, b.localScale.x, 3);
		// a button held while the last one's release bounce ends still bounces when let go
		GameObject m = GameObject.Find("settings_music_btn");
		FingerGestures.Tap(b.name);
		Run("wait 0.2");
		// Pressed 0.2 s after the last tap and held 0.5 s, so settings_sound_btn's release bounce
		// ends while this button is down.
		Engine.Send("OnFingerDown", new FingerDownEvent { Selection = m, Finger = new Finger() });
		Run("wait 0.5");
		Engine.Send("OnFingerUp", new FingerUpEvent { Selection = m, Finger = new Finger() });
		Run("wait 0.1");
		Assert.NotEqual(1, m.transform.localScale.x, 2);
		Run("wait 0.6");
		Assert.Equal(1, m.transform.localScale.x, 3);
		Run("tap settings_back_btn", "swipe left", "wait 0.5", "tap main_easy_btn");
		Assert.Equal(1.2f, MainMenu.Instance.menuRingScript.buttonArr[0].transform.localScale.x, 3);
		Assert.Equal(0, Engine.errors);
	}
}
