/*
 * Starts Google Mobile Ads if needed, loads an interstitial right away and reloads one after each
 * close, so an ad is requested before every show.
 */
using UnityEngine;

public class AdMobBannerInterstitialMe : MonoBehaviour
{

	// Use this for initialization
	void Awake()
	{
		if (!GoogleMobileAd.IsInited) {
			GoogleMobileAd.Init();
		}
		
		OnInterstisialsClosed();
		GoogleMobileAd.OnInterstitialClosed += OnInterstisialsClosed;
	}
	
	void OnInterstisialsClosed() {
		GoogleMobileAd.LoadInterstitialAd();
	}
	
	
	public void ShowBannerInsterstitial(){
		GoogleMobileAd.ShowInterstitialAd();
	}
	
	public string sceneBannerId{
        get {
            return Application.loadedLevelName + "_" + this.gameObject.name;
        }
    }
}
