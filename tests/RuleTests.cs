/*
 * Checks rules that cut across screens: level paging, time-based high-score resets, shortened name
 * rows, discount pricing, decryption of server data and fallback between ad providers. Several
 * tests call Boot a second time with the directory the first Boot returned, so saved PlayerPrefs
 * carry over and can be edited in between. The purchase flag is a static, so it is reset in a
 * finally block and later tests see failed purchases again.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using UnionAssets.FLE;
using UnityEngine;
using Xunit;
using static Harness;

public class RuleTests
{
	[Fact]
	public void LevelPagesAtExactMultiplesOf20()
	{
		Boot(server: PagingServer());
		// With this server, hard has a single level and one page, while medium has two pages, and
		// page 2 holds the 20 rows with index above 20.
		Assert.Contains("level_page: 1/1\n  number: 1\n  tap: level_back_btn level-1-hard", Run("tap main_hard_btn", "look"));
		Assert.Contains("level_page: 1/2\n  number: 1\n  tap: level_arrowRight", Run("tap level_back_btn", "tap main_medium_btn", "look"));
		string l = Run("swipe left", "wait 1", "look");
		Assert.Contains("level_page: 2/2\n  tap: level_arrowLeft level_back_btn\n", l);
		Assert.Equal(20, UnityEngine.Object.FindObjectsOfType<LevelRow>().Count(r => r.name.EndsWith("-medium") && r.index > 20));
		// The menu opens on the page of the next playable level. At 19 done it shows level 20 on
		// page 1; at 20 done it flips to page 2 with level 21; at 40 done it stays at level 40.
		foreach (int done in new[] { 19, 20, 40 })
		{
			PlayerPrefs.SetInt("level-medium", done);
			l = Run("tap level_back_btn", "tap main_medium_btn", "look");
			Assert.Contains("level_page: " + (done < 20 ? "1" : "2") + "/2", l);
			Assert.Contains(" level-" + Math.Min(done + 1, 40) + "-medium", l);
		}
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void HighScoresResetOnlyWhenTheirDayWeekOrMonthIsOver()
	{
		string dir = Boot();
		string[] k = { "Day", "Week", "Month" };
		int[] now = k.Select(x => PlayerPrefs.GetInt(x.ToLower() + "Count")).ToArray();
		Assert.True(now.All(n => n > 2000));
		Action<int, int, int, float> save = (d, w, m, score) =>
		{
			for (int i = 0; i < 3; i++) PlayerPrefs.SetFloat("highScore" + k[i], score);
			PlayerPrefs.SetInt("dayCount", d);
			PlayerPrefs.SetInt("weekCount", w);
			PlayerPrefs.SetInt("monthCount", m);
		};
		Func<float[]> high = () => k.Select(x => PlayerPrefs.GetFloat("highScore" + x)).ToArray();
		// Only the week counter is set one behind, so after the reboot only the weekly high score
		// is 0. All three counters are then written back to their current values.
		save(now[0], now[1] - 1, now[2], 500);
		Boot(dir: dir);
		Assert.Equal(new float[] { 500, 0, 500 }, high());
		Assert.Equal(now, k.Select(x => PlayerPrefs.GetInt(x.ToLower() + "Count")).ToArray());
		// Now day and month are each one behind, so those two are reset while the weekly 300
		// stays.
		save(now[0] - 1, now[1], now[2] - 1, 300);
		Boot(dir: dir);
		Assert.Equal(new float[] { 0, 300, 0 }, high());
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void RowNamesShortenAllButTheFirstName()
	{
		Boot();
		PlayerPrefs.SetString("meFBUserID", "7");
		Func<string, int, string, string> row = (id, index, name) =>
		{
			FacebookRow r = new FacebookRow { id = id, index = index };
			r.nameWrite(name);
			return r.machinedName;
		};
		// The name is trimmed. The first name is kept, each later name becomes its initial plus ".
		// ", and the index is used as the prefix.
		Assert.Equal("3. Ann M. S. ", row("1", 3, " Ann Marie Smith "));
		// A negative index prints as "-".
		Assert.Equal("-. Bob ", row("1", -1, "Bob"));
		// The row whose id equals the saved "meFBUserID" is wrapped in bold tags.
		Assert.Equal("<b>2. Al B. </b>", row("7", 2, "Al Bo"));
	}

	[Fact]
	public void DiscountSwapsPricesAndBuysTheDiscountProduct()
	{
		string dir = Boot();
		PlayerPrefs.SetString("coinDiscount", "on");
		Boot(dir: dir);
		string l = Run("tap main_shop_btn", "look");
		// With the discount on, each base product shows the lower price and its "_discount" twin
		// shows the higher one. Tapping the base button buys the "_discount" product.
		Assert.Contains("anime_quizz_money_1: $0.49\n  anime_quizz_money_1_discount: $0.99\n", l);
		Assert.Contains("anime_quizz_remove_ads: $0.99\n  anime_quizz_remove_ads_discount: $1.99\n", l);
		try
		{
			UM_InAppPurchaseManager.testPurchasesSucceed = true;
			Run("tap anime_quizz_money_1_btn", "wait 1");
		}
		finally { UM_InAppPurchaseManager.testPurchasesSucceed = false; }
		Assert.Contains("Billing purchase anime_quizz_money_1_discount: paid", Engine.log);
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void DecryptReadsTheServersAnswersAndRejectsOthers()
	{
		string dir = Boot(), crc = PlayerPrefs.GetString("questionCrc");
		string data = Encryption.Decrypt(File.ReadAllText(Path.Combine(dir, "Data", "data")));
		Assert.StartsWith("{\"imagePath\":\"/uploaded/question/\",\"question\":{\"easy\":[{\"type\":\"1\",\"question\":\"The Sun is a star.\"", data);
		// The decrypted data ends with the same crc that Boot saved as "questionCrc". Asking the
		// server with that crc returns a short reply.
		Assert.EndsWith(",\"success\":true,\"isUpdate\":false,\"crc\":\"" + crc + "\"}", data);
		Assert.Equal("{\"success\":true,\"isUpdate\":true}", Encryption.Decrypt(new HttpClient().GetStringAsync(url + "/question/YOUR_APP_ID/" + crc).Result));
		// Input that is not base64 fails with FormatException. Base64 that decodes but does not
		// decrypt fails with a CryptographicException.
		Assert.Throws<FormatException>(() => Encryption.Decrypt("{\"success\":true}"));
		Assert.ThrowsAny<CryptographicException>(() => Encryption.Decrypt(Convert.ToBase64String(new byte[32])));
	}

	[Fact]
	public void AdsFallBackToSavedProvidersAndToTheReadyVideo()
	{
		string dir = Boot();
		Func<int> hints = () =>
		{
			// Setting easy progress to 2 unlocks level 3. With no coins, both letter buys are paid
			// by video, giving "NI".
			PlayerPrefs.SetInt("level-easy", 2);
			Run("tap main_easy_btn", "tap level-3-easy", "wait 1", "tap buy_letter_btn", "tap buy_letter_btn");
			return Engine.log.Count(x => x.Contains("video shown"));
		};
		// With AdColony not ready, both videos fall back to Unity Ads.
		AdColonyAds.isReady = false;
		Assert.Equal(2, hints());
		Assert.Equal(2, Engine.log.Count(x => x == "Unity Ads video shown"));
		Assert.Contains("answer: NI\n", Look());
		// This saved setting has AdColony active, Unity Ads inactive and no AdMob entry. After
		// rebooting on the same directory the banner stays inactive and both videos come from
		// AdColony zone "z".
		PlayerPrefs.SetString("adsSettings", "[{\"type\":\"adColony\",\"active\":true,\"androidAppID\":\"a\",\"androiZoneID\":\"z\"},{\"type\":\"unityAds\",\"active\":false}]");
		Boot(false, dir);
		Assert.False(ADS.Instance.adMobBannerScript.gameObject.activeSelf);
		Assert.Equal(2, hints());
		Assert.Equal(2, Engine.log.Count(x => x == "AdColony video shown: z"));
		Assert.Equal(0, Engine.errors);
	}
}
