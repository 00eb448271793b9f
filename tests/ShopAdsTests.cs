/*
 * Checks the shop and where ad settings come from. One test buys products with the static purchase
 * flag on and off and checks coins, the banner and the stored remove-ads key. The other reboots to
 * see ad IDs coming from the server, then from saved PlayerPrefs, then from built-in values.
 */
using UnionAssets.FLE;
using UnityEngine;
using Xunit;
using static Harness;

public class ShopAdsTests
{
	static int Money() { return PlayerPrefs.GetInt("money"); }

	[Fact]
	public void ShopPricesUnpaidAndPaidPurchasesAndShareReward()
	{
		Boot();
		string l = Run("tap main_shop_btn", "look");
		Assert.Contains("shop_money: 0\n  anime_quizz_remove_ads: $1.99\n  anime_quizz_money_1: $0.99\n  anime_quizz_money_2: $2.99\n", l);
		Assert.DoesNotContain("_discount:", l);
		// While the purchase flag is off, a purchase is logged as unpaid and adds no coins.
		Run("tap anime_quizz_money_1_btn", "wait 1");
		Assert.Contains("Billing purchase anime_quizz_money_1: unpaid", Engine.log);
		Assert.Equal(0, Money());
		try
		{
			UM_InAppPurchaseManager.testPurchasesSucceed = true;
			// A paid purchase of the second coin pack adds 2250 coins.
			Assert.Contains("shop_money: 2250", Run("tap anime_quizz_money_2_btn", "wait 1", "look"));
			Assert.Equal(2250, Money());
			Assert.True(ADS.Instance.adMobBannerScript.gameObject.activeSelf);
			// Buying remove-ads hides the banner, drops the product from the shop list and stores
			// its key.
			Assert.DoesNotContain("anime_quizz_remove_ads", Run("tap anime_quizz_remove_ads_btn", "look"));
			Assert.False(ADS.Instance.adMobBannerScript.gameObject.activeSelf);
			Assert.True(PlayerPrefs.HasKey("anime_quizz_remove_ads"));
		}
		finally { UM_InAppPurchaseManager.testPurchasesSucceed = false; }
		// Sharing opens the Facebook page and adds 200 coins.
		Assert.Contains("shop_money: 2450", Run("tap shop_facebook_btn", "wait 1", "look"));
		Assert.Contains("OpenURL https://www.facebook.com/", Engine.log);
		Assert.Equal(2450, Money());
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void AdsSettingsFromTheServerThenSavedThenBuiltIn()
	{
		GoogleMobileAdSettings s = GoogleMobileAdSettings.Instance;
		string dir = Boot();
		Assert.Equal(new[] { "ca-app-pub-0000000000000000/1000000001", "ca-app-pub-0000000000000000/2000000001" }, new[] { s.Android_BannersUnitId, s.Android_InterstisialsUnitId });
		Assert.Equal(new[] { "vz00000000000000000c", "1000001" }, new[] { ADS.Instance.adColonyAdsScript.zoneString, ADS.Instance.unity3dAdsScript.appID });
		Assert.Contains("\"unityAds\",\"active\":true", PlayerPrefs.GetString("adsSettings"));
		Assert.True(ADS.Instance.adMobBannerScript.gameObject.activeSelf);
		// The banner ID is cleared, then Boot(false, dir) reuses the saved directory, and the ID
		// comes back from the saved "adsSettings".
		s.Android_BannersUnitId = null;
		Boot(false, dir);
		Assert.Equal(new[] { "ca-app-pub-0000000000000000/1000000001", "1000001" }, new[] { s.Android_BannersUnitId, ADS.Instance.unity3dAdsScript.appID });
		Assert.Equal(0, Engine.errors);
		// A fresh directory has no saved settings, so the built-in IDs are used. The banner stays
		// active and the video button still reports available.
		Boot(false);
		Assert.Equal(new[] { "YOUR_ANDROID_BANNER_UNIT_ID", "YOUR_ADCOLONY_ZONE_ID", "YOUR_UNITY_ADS_GAME_ID" }, new[] { s.Android_BannersUnitId, ADS.Instance.adColonyAdsScript.zoneString, ADS.Instance.unity3dAdsScript.appID });
		Assert.True(ADS.Instance.adMobBannerScript.gameObject.activeSelf && ADS.Instance.stateVideoBtn());
		Assert.False(PlayerPrefs.HasKey("adsSettings"));
		Assert.Equal(0, Engine.errors);
	}
}
