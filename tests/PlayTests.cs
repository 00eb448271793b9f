/*
 * Plays whole levels through the harness and checks the end screen text, stored progress and money
 * in PlayerPrefs, the last audio clip, and the ad lines in Engine.log. The helpers read coins, the
 * name of the last clip played and the number of letter rows in the fill menu. Each test depends
 * on the order of its steps, because money and progress carry over from one step to the next.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Harness;

public class PlayTests
{
	static int Money() { return PlayerPrefs.GetInt("money"); }
	static string Clip() { return AudioController.Instance.audioSource.lastClip.name; }
	static int Letters() { return GameMenu.Instance.fillMenuGO.GetComponentsInChildren<LetterRow>().Length; }

	[Fact]
	public void LevelWonThenLostWithEveryKindOfQuestion()
	{
		Boot();
		// All five answers are given as true, so the level is won; the shown score must equal the
		// float saved under the key named by "highScoreName".
		Play("medium", 1, true, true, true, true, true);
		string l = Look(), high = PlayerPrefs.GetFloat(PlayerPrefs.GetString("highScoreName")).ToString();
		Assert.Contains("EndGameMenu (open)\n  endgame_score: " + high + "\n  endgame_money: 50\n  tap: endgame_next_btn", l);
		Assert.True(int.Parse(high) > 1000);
		// A won first medium level pays 50 coins, raises medium progress to 1 and stores 3 for
		// level 1.
		Assert.Equal(new[] { 50, 1, 3 }, new[] { Money(), PlayerPrefs.GetInt("level-medium"), PlayerPrefs.GetInt("level-1-medium") });
		Assert.Equal("star", Clip());
		Run("tap endgame_replay_btn", "wait 1");
		Answer(false);
		Answer(false);
		// After two wrong answers, the timer reads 4 once 16 more seconds have passed, and the
		// timeout sound is playing.
		Assert.Contains("game_time: 4", Run("wait 16", "look"));
		Assert.Equal("timeout1", Clip());
		// Six more seconds run the timer out, so the level is lost with score 0 and no next
		// button. Money and progress stay exactly as the earlier win left them.
		l = Run("wait 6", "look");
		Assert.Contains("EndGameMenu (open)\n  endgame_score: 0\n", l);
		Assert.DoesNotContain("endgame_next_btn", l);
		Assert.Equal(new[] { 50, 1, 3 }, new[] { Money(), PlayerPrefs.GetInt("level-medium"), PlayerPrefs.GetInt("level-1-medium") });
		Assert.Equal("lose", Clip());
		Assert.DoesNotContain("endgame_money: 50", l);
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void EveryHintPaidAndByVideoFromAlternatingProviders()
	{
		Boot();
		PlayerPrefs.SetInt("money", 150);
		// The player starts with 150 coins, and removing two options costs 50, leaving 100. Only
		// the two remaining option buttons are listed.
		string l = Run("tap main_medium_btn", "tap level-1-medium", "wait 1", "tap delete_2_option_btn", "look");
		Assert.Contains("tap: pass_question_btn delete_2_option_btn option_1_btn option_2_btn game_back_btn", l);
		Assert.Equal(100, Money());
		// Passing a question costs the other 100 and moves on to question 2 of 5.
		Assert.Contains("game_question_sub: 2/5", Run("tap pass_question_btn", "wait 1", "look"));
		Assert.Equal(0, Money());
		Answer(true);
		// With no coins left, the buy-letter button shows its video badge, and tapping it plays a
		// video that reveals "J".
		Assert.True(GameMenu.Instance.videoFillBuyLetterSpriteRenderer.gameObject.activeSelf);
		Assert.Contains("answer: J\n", Run("tap buy_letter_btn", "look"));
		PlayerPrefs.SetInt("money", 80);
		int n = Letters();
		Assert.Contains("answer: JU\n", Run("tap buy_letter_btn", "tap delete_letter_btn", "look"));
		Assert.Equal(new[] { 0, n - 2 }, new[] { Money(), Letters() });
		Run("tap delete_letter_btn");
		Assert.Equal(n - 3, Letters());
		Answer(true);
		Assert.Contains("choice_text_1: Da Vinci", l = Run("tap delete_2_option_btn", "look"));
		Assert.Equal(2, l.Split(' ').Count(w => w.StartsWith("option_")));
		// The first five characters of each "video shown" line name the provider. Exactly three
		// videos played, and each differs from the one before it.
		string[] v = Engine.log.Where(x => x.Contains("video shown")).Select(x => x.Substring(0, 5)).ToArray();
		Assert.Equal(3, v.Length);
		Assert.True(v[0] != v[1] && v[1] != v[2]);
		Assert.Equal(0, Money());
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void EndScreenButtonsBannerEveryThirdInterstitialAndTheVideos90Coins()
	{
		Boot();
		Play("easy", 1, true, true, true, true, true);
		// Winning easy level 1 and tapping next opens level 2 with its own first question.
		Assert.Contains("game_question: Which planet is known as the Red Planet?", Run("tap endgame_next_btn", "wait 1", "look"));
		Assert.Contains("LevelMenu (open)", Run("tap game_back_btn", "look"));
		Run("tap level-1-easy", "wait 1");
		// Three wrong answers end this replay as a loss.
		foreach (int i in new[] { 1, 2, 3 }) Answer(false);
		Run("wait 1");
		Assert.Contains("ShopMenu (open)", Run("tap endgame_shop_btn", "look"));
		Assert.Contains("EndGameMenu (open)", Run("tap shop_back_btn", "look"));
		Assert.Contains("game_question_sub: 1/5", Run("tap endgame_replay_btn", "wait 1", "look"));
		// No interstitial appears after two finished games; after the third win exactly one is
		// shown, and the banner has been shown three times.
		Assert.DoesNotContain("AdMob interstitial shown: ca-app-pub-0000000000000000/2000000001", Engine.log);
		foreach (int i in new[] { 1, 2, 3, 4, 5 }) Answer(true);
		Assert.Contains("videoMoney_btn", Run("wait 1", "look"));
		Assert.Single(Engine.log, "AdMob interstitial shown: ca-app-pub-0000000000000000/2000000001");
		Assert.Equal(3, Engine.log.Count(x => x == "AdMob banner shown: ca-app-pub-0000000000000000/1000000001"));
		// The two wins pay 50 coins each. Watching the reward video adds 90, so the end screen
		// shows 140 and the total becomes 190.
		Assert.Equal(100, Money());
		Assert.Contains("endgame_money: 140", Run("tap videoMoney_btn", "wait 1", "look"));
		Assert.Equal(190, Money());
		Assert.Contains("MainMenu (open)", Run("tap endgame_home_btn", "look"));
		// Going home hides the banner, and that is the last line written to the log.
		Assert.Equal("AdMob banner hidden", Engine.log.Last());
		Assert.Equal(0, Engine.errors);
	}
}
