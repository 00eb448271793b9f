/*
 * Drives Unity Ads: init starts it with appID, and showVideo sets isVideo, shows an ad only when
 * one is ready, and passes a completed view on as a FinishedVideo message.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class Unity3dAds : MonoBehaviour {
	public static bool isVideo = false;
	public string appID = string.Empty;

	public void init(){
		Advertisement.Initialize(appID);
	}
	public void showVideo(){
		isVideo = true;
		if(Advertisement.isReady()){
			Advertisement.Show(null, new ShowOptions{ resultCallback = result => {
				//only a finished ad is reported, as AdColonyAds does
				if(result == ShowResult.Finished)
					gameObject.SendMessage("FinishedVideo", SendMessageOptions.DontRequireReceiver);
			}});
		}
	}
}
