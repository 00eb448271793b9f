using UnityEngine;

public class AdMobBannerMe : MonoBehaviour {
	GoogleMobileAdBanner banner;

	void Awake(){
		if(!GoogleMobileAd.IsInited){
			GoogleMobileAd.Init();
		}
		banner = GoogleMobileAd.CreateAdBanner();
	}
	//the banner is null while this object has never been active (ads removed)
	public void ShowBanner(){
		if(banner != null)
			banner.Show();
	}
	public void HideBanner(){
		if(banner != null)
			banner.Hide();
	}
}
