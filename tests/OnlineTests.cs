using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static Harness;

public class OnlineTests
{
	// the highlighted tab: a normal one, or the highlighted period under the global tab
	static string Tab()
	{
		LeaderboardMenu m = LeaderboardMenu.Instance;
		// The highlighted normal tab wears activeButtonSpriteArr[1]; under global, the highlighted
		// period wears [3]. First throws if nothing is highlighted.
		string n = m.buttonNormalSRList.First(s => s.sprite == m.activeButtonSpriteArr[1]).name;
		return n.Contains("global") ? m.buttonSmallSRList.First(s => s.sprite == m.activeButtonSpriteArr[3]).name : n;
	}
	static bool Flag() { return EnhancedScrollerLeaderboard.MultipleCellTypesDemo.Instance.flagSpriteRendererArr[0].sprite != null; }

	static void Login(string id, string name)
	{
		Environment.SetEnvironmentVariable("FB_USER_ID", id);
		Environment.SetEnvironmentVariable("FB_USER_NAME", name);
	}

	[Fact]
	public void LeaderboardTabsByTapAndSwipe()
	{
		Boot();
		Run("tap main_leaderboard_btn");
		Assert.Equal("leaderboard_all_time_small_fb_btn", Tab());
		Assert.True(Flag());
		Run("tap leaderboard_country_normal_fb_btn");
		Assert.Equal("leaderboard_country_normal_fb_btn", Tab());
		Assert.DoesNotContain("_small_fb_btn", Look());
		Assert.False(Flag());
		Run("tap leaderboard_global_normal_fb_btn", "tap leaderboard_daily_small_fb_btn");
		Assert.Equal("leaderboard_daily_small_fb_btn", Tab());
		Assert.True(Flag());
		Run("swipe left");
		Assert.Equal("leaderboard_friends_normal_fb_btn", Tab());
		Run("swipe right");
		Assert.Equal("leaderboard_daily_small_fb_btn", Tab());
		Run("swipe right", "swipe right", "swipe right", "swipe right", "tap leaderboard_friends_normal_fb_btn", "tap leaderboard_global_normal_fb_btn");
		Assert.Equal("leaderboard_all_time_small_fb_btn", Tab());
		Assert.Contains("leaderboard_weekly_small_fb_btn", Look());
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void ScoresArePostedRankedAndListedByPeriod()
	{
		Login("9009", "Ann Marie Smith");
		string dir = Boot();
		Run("tap main_leaderboard_btn", "tap leaderboard_login_btn", "tap leaderboard_back_btn");
		// 987654 becomes the all-time best, and the level played next, four right answers and one
		// wrong, posts the scores.
		PlayerPrefs.SetFloat(PlayerPrefs.GetString("highScoreName"), 987654);
		Play("easy", 1, true, true, true, true, false);
		int day = (int)PlayerPrefs.GetFloat("highScoreDay");
		// get_scores/29 asks for up to 29 players per list; list 0 is all-time and list 2 the day,
		// each starting with [id, score, ...].
		JsonNode lists = JsonNode.Parse(new HttpClient().GetStringAsync(url + "/api/get_scores/29").Result);
		Assert.StartsWith("[\"9009\",987654", lists[0][0].ToJsonString());
		Assert.Contains("\"9009\"," + day, lists[2][0].ToJsonString());
		Assert.True(day > 500);
		// The server's rank counts players with a higher score, so the leader's rank is 0.
		Assert.Equal(0, PlayerPrefs.GetInt("meWorldAllRank"));
		Assert.Equal(0, Engine.errors);
		Boot(dir: dir);
		// The server names a new player by id, hence "9009" rather than the Facebook name.
		Assert.Contains("row_name_0: <b>1. 9009 </b>\n  row_score_0: 987654", Run("tap main_leaderboard_btn", "look"));
		string l = Run("tap leaderboard_daily_small_fb_btn", "look");
		int rank = PlayerPrefs.GetInt("meWorldDayRank");
		// The saved day rank is the row index, and the row shows it plus one.
		Assert.Contains("row_name_" + rank + ": <b>" + (rank + 1) + ". 9009 </b>\n  row_score_" + rank + ": " + day + "\n", l);
		Assert.Equal(0, Engine.errors);
		Boot(false, dir);
		Assert.Contains("row_name_0: <b>1. 9009 </b>\n  row_score_0: 987654", Run("tap main_leaderboard_btn", "look"));
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void LoginNamesThePlayerInListsAndProfile()
	{
		Login("9010", "Bob Lee");
		string dir = Boot();
		Run("tap main_leaderboard_btn", "tap leaderboard_login_btn", "tap leaderboard_friends_normal_fb_btn");
		Assert.Equal(new[] { "9010", "Bob Lee" }, new[] { PlayerPrefs.GetString("meFBUserID"), PlayerPrefs.GetString("meFBUserName") });
		// The stub's friends list is empty, so the player alone fills row 0.
		Assert.Contains("row_name_0: <b>1. Bob L. </b>", Look());
		Assert.True(File.Exists(Path.Combine(dir, "Data", "friendList.json")) && PlayerPrefs.HasKey("meWorldAllRank"));
		Assert.Contains("profile_name: Bob Lee", Run("tap leaderboard_back_btn", "tap main_profile_btn", "look"));
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void CountryFlagFetchedThenReadFromTheCache()
	{
		string dir = Boot();
		Assert.Equal("US", PlayerPrefs.GetString("meFBlocale"));
		Assert.True(File.Exists(Path.Combine(dir, "Data", "US.png")));
		// The flag sprite is 8 pixels wide online and again after the offline reboot, when it
		// comes from the cached US.png.
		Assert.Equal(8, WorldConnect.Instance.flagObj.sprite.rect.width);
		Assert.Equal(0, Engine.errors);
		Boot(false, dir);
		Assert.Equal(8, WorldConnect.Instance.flagObj.sprite.rect.width);
		Assert.Equal(0, Engine.errors);
	}
}
