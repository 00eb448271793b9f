// Stand-in for the ad SDKs (Google Mobile Ads plugin, AdColony, Unity Ads): nothing is shown, each logs what it would show.
using System;
using UnityEngine;

public class GoogleMobileAdSettings
{
	public static GoogleMobileAdSettings Instance = new GoogleMobileAdSettings();
	public string Android_BannersUnitId, IOS_BannersUnitId, WP8_BannersUnitId;
	public string Android_InterstisialsUnitId, IOS_InterstisialsUnitId, WP8_InterstisialsUnitId;
}

public class GoogleMobileAdBanner
{
	public void Show() { Debug.Log("AdMob banner shown: " + GoogleMobileAdSettings.Instance.Android_BannersUnitId); }
	public void Hide() { Debug.Log("AdMob banner hidden"); }
}

public static class GoogleMobileAd
{
	public static bool IsInited { get; private set; }
	public static event Action OnInterstitialClosed;
	public static void Init() { IsInited = true; }
	public static GoogleMobileAdBanner CreateAdBanner() { return new GoogleMobileAdBanner(); }
	public static void LoadInterstitialAd() { }
	public static void ShowInterstitialAd()
	{
		Debug.Log("AdMob interstitial shown: " + GoogleMobileAdSettings.Instance.Android_InterstisialsUnitId);
		if (OnInterstitialClosed != null) OnInterstitialClosed();
	}
}

public static class AdColony
{
	public delegate void AdAvailabilityChangeDelegate(bool available, string zoneId);
	public delegate void VideoFinishedDelegate(bool adShown);
	public static AdAvailabilityChangeDelegate OnAdAvailabilityChange;
	public static VideoFinishedDelegate OnVideoFinished;

	// Every configured zone is reported available on the next frame.
	public static void Configure(string appVersion, string appId, params string[] zoneIds)
	{
		Engine.Later(() => { foreach (var z in zoneIds) if (OnAdAvailabilityChange != null) OnAdAvailabilityChange(true, z); });
	}

	public static bool ShowVideoAd(string zoneId)
	{
		Debug.Log("AdColony video shown: " + zoneId);
		if (OnVideoFinished != null) OnVideoFinished(true);
		return true;
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static bool inited;
		public static void Initialize(string appId) { inited = true; }
		/// <summary>
		/// isReady is true as soon as Initialize has run, and Show reports Finished at once without
		/// showing anything. Unity Ads is ready only after an ad has loaded, and it can also report
		/// Skipped or Failed.
		/// </summary>
		public static bool isReady() { return inited; }
		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			Debug.Log("Unity Ads video shown" + (zoneId == null ? "" : ": " + zoneId));
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}
}
