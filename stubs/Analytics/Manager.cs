// Stand-in for the Google Analytics plugin (SA.Analytics.Google): screen hits are only logged.
namespace SA.Analytics.Google
{
	public class Manager
	{
		public static readonly Manager Client = new Manager();
		public void SendScreenHit(string screenName) { UnityEngine.Debug.Log("Analytics screen: " + screenName); }
	}
}
