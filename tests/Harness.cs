// Boots the game's scenes through example/'s Host against the server stand-in, started once on a free loopback port.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
	static Process server;
	public static string url;

	public static string ServerDll
	{
		get { return Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/Server/bin", new DirectoryInfo(AppContext.BaseDirectory).Parent.Parent.Name, "net10.0/Server.dll")); }
	}

	public static void StartServer()
	{
		if (server != null) return;
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		server = Process.Start(new ProcessStartInfo("dotnet", "\"" + ServerDll + "\" --port " + port) { RedirectStandardOutput = true });
		server.StandardOutput.ReadLine();
		AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill();
		url = "http://127.0.0.1:" + port;
	}

	// A fresh data folder each boot unless one is given (a restart keeps its folder); withServer false points at a closed port.
	public static string Boot(bool withServer = true, string dir = null)
	{
		StartServer();
		Environment.SetEnvironmentVariable("GAME_SERVER", withServer ? url : "http://127.0.0.1:9");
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
}
