// Stands in for the game's servers: questions, pictures, country, ads and the score lists, on 127.0.0.1.
using System;
using System.Buffers.Text;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

class Player
{
	public string id, name;
	public double[] score = new double[4];	// all-time, day, week, month
	public int[] count = new int[3];		// the day, week and month the scores belong to
}

static class Program
{
	const string scoreSecretKey = "YOUR_SCORE_SECRET_KEY";
	const string aesKey = "YOUR_32_CHAR_ENCRYPTION_KEY_HERE", aesIV = "YOUR_16_CHAR_IV_";
	static string country = "US", crc, questions;
	static byte[] png, ads;
	static Dictionary<string, Player> players = new Dictionary<string, Player>();

	static void Main(string[] args)
	{
		int port = 8088;
		string dir = AppContext.BaseDirectory, file = Path.Combine(dir, "questions.json");
		for (int i = 0; i < args.Length; i += 2)
		{
			string v = i + 1 < args.Length ? args[i + 1] : null;
			if (args[i] == "--port" && int.TryParse(v, out port)) continue;
			if (args[i] == "--questions" && v != null) file = v;
			else if (args[i] == "--country" && v != null) country = v;
			else { Console.WriteLine("options: --port N (8088), --questions FILE (questions.json), --country CODE (US)"); return; }
		}
		crc = Convert.ToHexStringLower(SHA256.HashData(File.ReadAllBytes(file))).Substring(0, 8);
		JsonObject q = JsonNode.Parse(File.ReadAllText(file)).AsObject();
		q["success"] = true; q["isUpdate"] = false; q["crc"] = crc;
		questions = q.ToJsonString();
		png = File.ReadAllBytes(Path.Combine(dir, "blank.png"));
		ads = File.ReadAllBytes(Path.Combine(dir, "ads.json"));

		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("listening on http://127.0.0.1:" + port + "/ country " + country + ", questions crc " + crc);
		while (true)
		{
			HttpListenerContext c = listener.GetContext();
			string type = "application/json";
			int status = 200;
			object answer;
			try { answer = route(c.Request, ref type); }
			catch (Exception e) { answer = e.Message; status = 500; }
			if (answer == null) { answer = "not found"; status = 404; }
			byte[] body = answer as byte[] ?? Encoding.UTF8.GetBytes((string)answer);
			try
			{
				c.Response.StatusCode = status;
				c.Response.ContentType = status == 200 ? type : "text/plain";
				c.Response.ContentLength64 = body.Length;
				c.Response.OutputStream.Write(body, 0, body.Length);
				c.Response.Close();
			}
			catch (Exception) { }
			Console.WriteLine(c.Request.HttpMethod + " " + c.Request.Url.AbsolutePath + " " + status);
		}
	}

	static object route(HttpListenerRequest r, ref string type)
	{
		string path = r.Url.AbsolutePath;
		string[] p = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
		int n;
		if (r.HttpMethod == "POST")
			return path == "/api/post_req" ? postReq(formField(r, "data")) : null;
		if (r.HttpMethod != "GET")
			return null;
		if (p.Length == 3 && p[0] == "question")
		{
			type = "text/plain";
			return encrypt(p[2] == crc ? "{\"success\":true,\"isUpdate\":true}" : questions);
		}
		if (p.Length > 1 && p[0] == "uploaded" && path.EndsWith(".png"))
		{
			type = "image/png";
			return png;
		}
		if (path == "/api/country")
			return "\"" + country + "\"";
		if (p.Length == 3 && p[0] == "api" && p[1] == "ads")
			return ads;
		if (p.Length == 3 && p[0] == "api" && p[1] == "get_scores" && int.TryParse(p[2], out n))
			return getScores(n);
		return null;
	}

	// AES-256-CBC, PKCS7, Base64: what Encryption.Decrypt reads.
	static string encrypt(string text)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = Encoding.ASCII.GetBytes(aesKey);
			return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), Encoding.ASCII.GetBytes(aesIV)));
		}
	}

	static string formField(HttpListenerRequest r, string name)
	{
		string body = new StreamReader(r.InputStream, Encoding.UTF8).ReadToEnd();
		foreach (string kv in body.Split('&'))
		{
			int i = kv.IndexOf('=');
			if (i > 0 && WebUtility.UrlDecode(kv.Substring(0, i)) == name)
				return WebUtility.UrlDecode(kv.Substring(i + 1));
		}
		return null;
	}

	static byte[] hmac(string text)
	{
		return HMACSHA256.HashData(Encoding.UTF8.GetBytes(scoreSecretKey), Encoding.UTF8.GetBytes(text));
	}

	// HS256 JWT whose payload is the given JSON text as it is.
	static string jwt(string payload)
	{
		string s = Base64Url.EncodeToString(Encoding.UTF8.GetBytes("{\"typ\":\"JWT\",\"alg\":\"HS256\"}")) + "."
			+ Base64Url.EncodeToString(Encoding.UTF8.GetBytes(payload));
		return s + "." + Base64Url.EncodeToString(hmac(s));
	}

	// The request's array, or null when the signature is wrong. A string payload holds the array's text.
	static JsonArray readJwt(string token)
	{
		try
		{
			string[] t = token.Split('.');
			if (t.Length != 3 || !CryptographicOperations.FixedTimeEquals(Base64Url.DecodeFromChars(t[2]), hmac(t[0] + "." + t[1])))
				return null;
			JsonNode n = JsonNode.Parse(Base64Url.DecodeFromChars(t[1]));
			string s;
			if (n is JsonValue && n.AsValue().TryGetValue(out s))
				n = JsonNode.Parse(s);
			return n as JsonArray;
		}
		catch (Exception) { return null; }
	}

	static string text(JsonNode n)
	{
		string s;
		return n is JsonValue && n.AsValue().TryGetValue(out s) ? s : n?.ToJsonString();
	}

	static double number(JsonNode n)
	{
		double d;
		return double.TryParse(text(n)?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
	}

	// Today's day (since 1970-01-01), week (Monday to Sunday, since then) and month (since year 0).
	static int[] today()
	{
		DateTime d = DateTime.UtcNow.Date;
		int day = (int)(d - new DateTime(1970, 1, 1)).TotalDays;
		return new int[] { day, (day + 3) / 7, d.Year * 12 + d.Month - 1 };
	}

	// A player's score in list k (0 all, 1 day, 2 week, 3 month); null when it is not of the current period.
	static double? score(Player x, int k, int[] now)
	{
		return k == 0 || x.count[k - 1] == now[k - 1] ? x.score[k] : (double?)null;
	}

	static string postReq(string data)
	{
		JsonArray a = data == null ? null : readJwt(data);
		string req = a != null && a.Count >= 3 ? text(a[2]) : null, answer = "{\"status\":false}";
		int[] now = today();
		if (req == "scoreS" && a.Count >= 10)
		{
			string id = text(a[0]);
			Player me;
			if (!players.TryGetValue(id, out me))
				players[id] = me = new Player { id = id, name = id };
			for (int i = 0; i < 4; i++)
				me.score[i] = number(a[3 + i]);
			for (int i = 0; i < 3; i++)
				me.count[i] = (int)number(a[7 + i]);
		}
		if (req == "scoreS" && a.Count >= 10 || req == "rankG")
		{
			Player me;
			players.TryGetValue(text(a[0]), out me);
			me = me ?? new Player();
			long[] mine = new long[4], rank = new long[4];
			for (int k = 0; k < 4; k++)
			{
				double s = score(me, k, now) ?? 0;
				mine[k] = (long)Math.Round(s);
				rank[k] = players.Values.Count(x => (score(x, k, now) ?? 0) > s);
			}
			answer = new JsonArray(rank[0], rank[0], rank[1], rank[2], rank[3], mine[1], mine[2], mine[3],
				new JsonArray(now[0], now[1], now[2])).ToJsonString();
		}
		else if (req == "time")
			answer = new JsonArray(DateTime.UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)).ToJsonString();
		return "[\"" + jwt(answer) + "\"]";
	}

	// [all, country, day, week, month, [day, week, month]]; each [[id, score, ...], [name, flag, ...]], country without flags.
	static string getScores(int n)
	{
		int[] now = today();
		JsonArray all = new JsonArray();
		int[] lists = { 0, 0, 1, 2, 3 };
		for (int i = 0; i < lists.Length; i++)
		{
			int k = lists[i];
			JsonArray ids = new JsonArray(), names = new JsonArray();
			foreach (Player x in players.Values.Where(x => score(x, k, now) != null).OrderByDescending(x => score(x, k, now)).Take(n))
			{
				ids.Add(x.id);
				ids.Add((long)Math.Round(score(x, k, now).Value));
				names.Add(x.name);
				if (i != 1)
					names.Add(country);
			}
			all.Add(new JsonArray(ids, names));
		}
		all.Add(new JsonArray(now[0], now[1], now[2]));
		return all.ToJsonString();
	}
}
