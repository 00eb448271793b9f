/*
 * Picks which ad networks run at startup and sends show requests to them. Awake fetches a JSON
 * list of network settings; prevInit applies it through adsWrite and caches it, or falls back to
 * adsDefault. Only after that does init start the networks, so the flags must be set before init
 * runs. ShowVideo alternates between the two video networks when both are on, and FinishedVideo
 * resets their flags and notifies the game and end menu.
 */
using UnityEngine;

public class ADS : MonoBehaviour
{
	
	public static ADS Instance;
	
	public Unity3dAds unity3dAdsScript;
	public AdColonyAds adColonyAdsScript;
	public AdMobBannerMe adMobBannerScript;
	public AdMobBannerInterstitialMe adMobBannerInterstitialScript;
	
	
	public bool isGoogleMobileAdsBanner;
	public bool isGoogleMobileAdsInterstitial;
	public bool isAdColony;
	public bool isUnityAds;
	/// <summary>
	/// Decides which video network ShowVideo tries first when both are enabled; it is flipped after
	/// each call.
	/// </summary>
	bool videoToggle = true;
	public string adsUrl = "http://203.0.113.10:8086/api/ads/com.example.animequizz";
	
	
	
	/// <summary>
	/// A request error, or an exception thrown while starting the request, sends an empty string to
	/// prevInit, which selects the fallback path.
	/// </summary>
	void Awake()
	{
		Instance = this;
		
		
		try{
			StartCoroutine(
			WorldConnect.Instance.req(adsUrl,null,
			                          delegate(WWW www){
				if(www.error != null){ prevInit(string.Empty); return;}
				prevInit(www.text);
			}));
		}catch{
			prevInit(string.Empty);
		}
	}
	
	/// <summary>
	/// The response is cached as adsSettings only after adsWrite parses it without throwing, so a
	/// malformed response never replaces the last good copy.
	/// </summary>
	void prevInit(string data){
		if(data == string.Empty){
			adsDefault();
		}else{
			try{
				adsWrite(data);
				PlayerPrefs.SetString("adsSettings",data);
			}catch{
				adsDefault();
			}
		}
		
		
		init ();
	}
	
	/// <summary>
	/// The banner object turns on when either Google flag is set and no remove-ads key exists. With
	/// both video networks on, Random.Range(1,3) returns 1 or 2, so AdColony goes first with even
	/// odds.
	/// </summary>
	void init(){
		if(isGoogleMobileAdsBanner || isGoogleMobileAdsInterstitial){
			if(!PlayerPrefs.HasKey("anime_quizz_remove_ads")){
				adMobBannerScript.gameObject.SetActive(true);
			}
		}
		
		if(isAdColony){
			adColonyAdsScript.init();
		}
		if(isUnityAds){
			unity3dAdsScript.init();
		}
		if(isAdColony && isUnityAds){
			videoToggle = Random.Range(1,3)==1;
		}
	}
	
	/// <summary>
	/// Each entry whose active field is true and whose type is known turns its flag on, and an
	/// empty ID field leaves the current ID as it was. Flags are only set to true here, so an
	/// inactive entry keeps the value already held. Malformed text throws to the caller.
	/// </summary>
	void adsWrite(string dataLoc){
		SimpleJSON.JSONArray loc_ads = SimpleJSON.JSON.Parse(dataLoc).AsArray;
		foreach(SimpleJSON.JSONNode loc_current in loc_ads){
			string curType = loc_current["type"];
			if(loc_current["active"].AsBool){
				if(curType == "googleMobileAdsBanner"){
					if(loc_current["androidAppID"].Value != string.Empty){
						GoogleMobileAdSettings.Instance.Android_BannersUnitId = loc_current["androidAppID"];
					}
					if(loc_current["iosAppID"].Value != string.Empty){
						GoogleMobileAdSettings.Instance.IOS_BannersUnitId = loc_current["iosAppID"];
					}
					if(loc_current["wp8AppID"].Value != string.Empty){
						GoogleMobileAdSettings.Instance.WP8_BannersUnitId = loc_current["wp8AppID"];
					}
					isGoogleMobileAdsBanner = true;
				}else if(curType == "googleMobileAdsInterstitial"){
					
					if(loc_current["androidAppID"].Value != string.Empty){
						GoogleMobileAdSettings.Instance.Android_InterstisialsUnitId = loc_current["androidAppID"];
					}
					if(loc_current["iosAppID"].Value != string.Empty){
						GoogleMobileAdSettings.Instance.IOS_InterstisialsUnitId = loc_current["iosAppID"];
					}
					if(loc_current["wp8AppID"].Value != string.Empty){
						GoogleMobileAdSettings.Instance.WP8_InterstisialsUnitId = loc_current["wp8AppID"];
					}
					isGoogleMobileAdsInterstitial = true;
				}else if(curType == "adColony"){
					
					// AdColony IDs are replaced only when both the app and zone fields are filled,
					// so the pair stays matched.
					if(loc_current["androidAppID"].Value != string.Empty && loc_current["androiZoneID"].Value != string.Empty){
						adColonyAdsScript.appID = loc_current["androidAppID"];
						adColonyAdsScript.zoneString = loc_current["androiZoneID"];
					}
					
					isAdColony = true;
				}else if(curType == "unityAds"){
					
					if(loc_current["androidAppID"].Value != string.Empty){
						unity3dAdsScript.appID = loc_current["androidAppID"];
					}
					
					isUnityAds = true;
				}
			}
		}
	}
	
	/// <summary>
	/// A cached settings string is preferred; with no cache, fixed IDs are written and all four
	/// networks are enabled.
	/// </summary>
	void adsDefault(){
		if(PlayerPrefs.HasKey("adsSettings")){
			adsWrite(PlayerPrefs.GetString("adsSettings"));
		}else{
			GoogleMobileAdSettings.Instance.Android_BannersUnitId = "YOUR_ANDROID_BANNER_UNIT_ID";
			GoogleMobileAdSettings.Instance.IOS_BannersUnitId = "YOUR_IOS_BANNER_UNIT_ID";
			
			GoogleMobileAdSettings.Instance.Android_InterstisialsUnitId = "YOUR_ANDROID_INTERSTITIAL_UNIT_ID";
			GoogleMobileAdSettings.Instance.IOS_InterstisialsUnitId = "YOUR_IOS_INTERSTITIAL_UNIT_ID";
	        
			unity3dAdsScript.appID = "YOUR_UNITY_ADS_GAME_ID";
	        
			adColonyAdsScript.appID = "YOUR_ADCOLONY_APP_ID";
	        adColonyAdsScript.zoneString = "YOUR_ADCOLONY_ZONE_ID";
			
			isGoogleMobileAdsBanner = true;
			isGoogleMobileAdsInterstitial = true;
			isAdColony = true;
			isUnityAds = true;
		}
	}
	
	/// <summary>
	/// This is true if any enabled video network is ready. For example, with both enabled and only
	/// AdColony ready, it returns true.
	/// </summary>
	public bool stateVideoBtn(){
		bool state = false;
		if(isAdColony && isUnityAds){
			state = AdColonyAds.isReady || UnityEngine.Advertisements.Advertisement.isReady();
		}else if(isAdColony){
			state = AdColonyAds.isReady;
		}else if(isUnityAds){
			state = UnityEngine.Advertisements.Advertisement.isReady();
		}
		
		return state;
	}
	
	void OnFingerUp( FingerUpEvent e ){
		if( e.Selection && (e.Selection.name == "gameMenu_watch_video_btn")){
			ShowVideo();
		}
	}
	
	/// <summary>
	/// With both networks on, the network chosen first plays if it is ready; otherwise the other
	/// one is asked, ready or not. The toggle flips either way.
	/// </summary>
	public void ShowVideo(){
		if(isAdColony && isUnityAds){
			if(videoToggle){
				if (AdColonyAds.isReady){
					adColonyAdsScript.showVideo();
				}else{
					unity3dAdsScript.showVideo();
				}
			}else{
				if (UnityEngine.Advertisements.Advertisement.isReady()){
					unity3dAdsScript.showVideo();
				}else{
					adColonyAdsScript.showVideo();
				}
			}
			
			videoToggle = !videoToggle;
		}else if(isAdColony){
			adColonyAdsScript.showVideo();
		}else if(isUnityAds){
			unity3dAdsScript.showVideo();
		}
	}
	
	public void FinishedVideo(){
		AdColonyAds.isVideo = false;
		Unity3dAds.isVideo = false;
		Game.Instance.videoFinished();
		EndGameMenu.Instance.videoFinished();
	}
	
	public void HideBanner(){
		adMobBannerScript.HideBanner();
	}
	
	/// <summary>
	/// Banner and interstitial calls are skipped when their network is off or the remove-ads key
	/// exists.
	/// </summary>
	public void ShowBanner(){
		if(isGoogleMobileAdsBanner && !PlayerPrefs.HasKey("anime_quizz_remove_ads")){
			adMobBannerScript.ShowBanner();
		}
	}
	
	public void ShowBannerInsterstitial(){
		if(isGoogleMobileAdsInterstitial && !PlayerPrefs.HasKey("anime_quizz_remove_ads")){
			adMobBannerInterstitialScript.ShowBannerInsterstitial();
		}
	}
	
}
