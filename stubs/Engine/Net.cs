// Stand-in for the Unity engine: WWW and WWWForm, real HTTP made at once, to loopback addresses only.
using System;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly StringBuilder sb = new StringBuilder();
		public void AddField(string name, string value) => sb.Append(sb.Length > 0 ? "&" : "").Append(Uri.EscapeDataString(name)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		public byte[] data => Encoding.UTF8.GetBytes(sb.ToString());
	}

	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(20) };
		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		/// <summary>
		/// isDone and keepWaiting are fixed values because the constructor has already finished the
		/// request, whereas in Unity both follow the progress of the download.
		/// </summary>
		public bool isDone => true;
		public override bool keepWaiting => false;
		public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
		Texture2D tex;
		public Texture2D texture => tex ?? (tex = Texture2D.From(bytes));

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, WWWForm form) : this(url, form?.data) { }
		public WWW(string url, byte[] post)
		{
			if (!Uri.TryCreate(url, UriKind.Absolute, out var u) || (u.Scheme != "http" && u.Scheme != "https")) { error = "malformed URL"; return; }
			// any address but loopback is answered as unreachable, without network traffic
			if (!(u.IsLoopback || IPAddress.TryParse(u.Host.Trim('[', ']'), out var ip) && IPAddress.IsLoopback(ip))) { error = "couldn't connect to host"; return; }
			try
			{
				var req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, u);
				if (post != null) { req.Content = new ByteArrayContent(post); req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded"); }
				using var res = http.Send(req);
				using (var s = res.Content.ReadAsStream()) { var ms = new System.IO.MemoryStream(); s.CopyTo(ms); bytes = ms.ToArray(); }
				// status code and its standard reason phrase, e.g. "404 Not Found"
				var n = res.StatusCode.ToString();
				if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + (char.IsDigit(n[0]) ? res.ReasonPhrase : System.Text.RegularExpressions.Regex.Replace(n, "(?<=[a-z])([A-Z])", " $1"));
			}
			catch (Exception) { error = "couldn't connect to host"; }
		}
	}
}
