// Stand-in for the Facebook SDK (Facebook.Unity): sign-in as the local user named by FB_USER_ID and FB_USER_NAME.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public delegate void InitDelegate();
	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult { string Error { get; } bool Cancelled { get; } string RawResult { get; } }
	public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
	public interface IGraphResult : IResult { }

	class Result : ILoginResult, IGraphResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
		public AccessToken AccessToken { get; set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; private set; }
		public string UserId { get; private set; }
		public string TokenString { get; private set; }
		internal static AccessToken New() { return CurrentAccessToken = new AccessToken { UserId = FB.UserId, TokenString = Guid.NewGuid().ToString("N") }; }
	}

	public static class FB
	{
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }
		internal static string UserId { get { return Environment.GetEnvironmentVariable("FB_USER_ID") ?? "1000"; } }
		static string UserName { get { return Environment.GetEnvironmentVariable("FB_USER_NAME") ?? "Player"; } }

		/// <summary>
		/// Calls onInitComplete at once; the Facebook SDK initializes asynchronously and calls it
		/// only when done.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null) { if (onInitComplete != null) onInitComplete(); }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			// Always succeeds with no dialog and ignores the permissions, unlike the SDK's login;
			// the token is a random GUID for FB_USER_ID.
			var token = AccessToken.New();
			UnityEngine.Debug.Log("Facebook login: " + token.UserId);
			if (callback != null) callback(Answer(new Dictionary<string, object> { { "user_id", token.UserId }, { "access_token", token.TokenString } }, token));
		}

		// The friends' scores ("/app/scores", "me/friends...") answer an empty list; "/me" the user's id and name.
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
		{
			var d = query.Contains("scores") || query.Contains("friends")
				? new Dictionary<string, object> { { "data", new List<object>() } }
				: new Dictionary<string, object> { { "id", UserId }, { "name", UserName } };
			if (callback != null) callback(Answer(d, null));
		}

		static Result Answer(Dictionary<string, object> d, AccessToken token)
		{
			return new Result { RawResult = JsonSerializer.Serialize(d), AccessToken = token };
		}
	}
}
