/*
 * Wraps AdColony for a single zone. init configures it and hooks callbacks, and availability
 * events for that zone set the shared isReady flag. A video that finishes after being shown sends
 * FinishedVideo to this GameObject.
 */
using UnityEngine;

public class AdColonyAds : MonoBehaviour {
	public static bool isVideo = false;
	public static bool isReady = false;
	
	
	
	public string appVersion = "1.0";
	public string appID = string.Empty;
	public string zoneString = string.Empty;
    
	 
	 public void init() {	
	 	AdColony.Configure(appVersion,appID,new string[]{zoneString});
		AdColony.OnAdAvailabilityChange = new AdColony.AdAvailabilityChangeDelegate(this.OnAdAvailabilityChange);
		AdColony.OnVideoFinished = new AdColony.VideoFinishedDelegate(this.OnVideoFinished);
    }
 
    public void OnAdAvailabilityChange (bool availability, string zoneId) {
		if(availability && zoneId == zoneString)
		{
			Debug.Log("adColony success");
			isReady = true;
		}else{
			Debug.Log("adColony failed");
			isReady = false;
		}
    }
	
    public void OnVideoFinished (bool ad_shown) {
       if(ad_shown){
       		gameObject.SendMessage("FinishedVideo",SendMessageOptions.DontRequireReceiver);
       }
    }
    
	/// <summary>
	/// isVideo is set even when no ad is ready and nothing plays.
	/// </summary>
	public void showVideo () {
		isVideo = true;
		if(isReady){
        	AdColony.ShowVideoAd(zoneString);
		}
    }
}
