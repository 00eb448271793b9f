// Boots the game's scenes through example/'s Host against the server stand-in, started once a questions file on a free loopback port.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
	static Dictionary<string, string> servers = new Dictionary<string, string>();
	public static string url;

	static string ServerDll = AppContext.BaseDirectory.Replace(Path.Combine("tests", "bin"), Path.Combine("stubs", "Server", "bin")) + "Server.dll";

	// questions: a file for --questions, or null for the server's own
	public static string StartServer(string questions = null)
	{
		string u;
		if (servers.TryGetValue(questions ?? "", out u)) return u;
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		Process p = Process.Start(new ProcessStartInfo("dotnet", "\"" + ServerDll + "\" --port " + port + (questions == null ? "" : " --questions \"" + questions + "\"")) { RedirectStandardOutput = true });
		if (p.StandardOutput.ReadLine() == null) throw new Exception("no server: " + ServerDll);
		AppDomain.CurrentDomain.ProcessExit += (s, e) => p.Kill();
		u = servers[questions ?? ""] = "http://127.0.0.1:" + port;
		if (questions == null) url = u;
		return u;
	}

	// A server whose easy has 45 levels, medium 40 and hard 20 (true/false questions, answer "1").
	public static string PagingServer()
	{
		string q = "{\"type\":\"1\",\"question\":\"q\",\"answer\":\"1\",\"imageUrl\":\"\"}", f = Path.Combine(Path.GetTempPath(), "quiz-paging-" + Environment.ProcessId + ".json");
		Func<int, string> list = n => "[" + string.Join(",", Enumerable.Repeat(q, n * 5)) + "]";
		File.WriteAllText(f, "{\"imagePath\":\"/uploaded/question/\",\"question\":{\"easy\":" + list(45) + ",\"medium\":" + list(40) + ",\"hard\":" + list(20) + "}}");
		return StartServer(f);
	}

	// A fresh data folder each boot unless one is given (a restart keeps its folder); withServer false points at a closed port.
	public static string Boot(bool withServer = true, string dir = null, string server = null)
	{
		StartServer();
		Environment.SetEnvironmentVariable("GAME_SERVER", withServer ? server ?? url : "http://127.0.0.1:9");
		dir = dir ?? Directory.CreateTempSubdirectory("quiz").FullName;
		Host.Boot(dir);
		Host.Run("wait 3");
		return dir;
	}

	public static string Run(params string[] lines)
	{
		string o = "";
		foreach (string line in lines) o += Host.Run(line) + "\n";
		return o;
	}

	public static string Look() { return Host.Run("look"); }

	// Answers the current question, right or wrong, with the player's buttons, and waits for the next.
	public static void Answer(bool right)
	{
		GameMenu g = GameMenu.Instance;
		string a = g.debugAnswerTextMeshPro.text;
		if (g.fillMenuGO.activeSelf)
		{
			List<string> letters = g.fillMenuGO.GetComponentsInChildren<LetterRow>().Select(x => x.name).ToList();
			int s = g.answerTextMeshPro.text.Length;
			for (int i = s; i < a.Length; i++)
			{
				string n = letters.First(x => (x[7] == a[i]) == (right || i > s));
				letters.Remove(n);
				Host.Run("tap " + n);
			}
		}
		else Host.Run("tap " + (g.trueFalseMenuGO.activeSelf ? (a == "1") == right ? "true_1_btn" : "false_0_btn" : "option_" + (right ? a : a == "0" ? "1" : "0") + "_btn"));
		Host.Run("wait 0.5");
	}

	// Opens level N of a difficulty from the main menu and answers its questions as given.
	public static void Play(string game, int level, params bool[] answers)
	{
		Run("tap main_" + game + "_btn", "tap level-" + level + "-" + game, "wait 1");
		foreach (bool right in answers) Answer(right);
		Host.Run("wait 1");
	}
}
