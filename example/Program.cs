// The start: boots the game on the engine stand-in (which prints the game's log) and runs the commands typed on standard input.
using System;
using System.IO;

public static class Program
{
	public static void Main()
	{
		string dir = Environment.GetEnvironmentVariable("GAME_DATA");
		if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".quizgame");
		Directory.CreateDirectory(dir);
		Host.Boot(dir);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string output = Host.Run(line);
			if (output != "") Console.WriteLine(output);
			if (line.Trim() == "quit") break;
		}
	}
}
