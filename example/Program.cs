// The start: does Unity's part for the scripts. It sets the screen and the platform (android or
// iphone, its argument), gives the build order and the level builder, loads the start level, then
// runs frames from the commands on stdin, one a line: frames N, click X Y (pixels from the top
// left), key Escape, pause, resume, screen. At the quit request it ends, as Unity does.
using System;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		Host.Reset();
		Application.platform = args.Length > 0 && args[0] == "iphone" ? RuntimePlatform.IPhonePlayer : RuntimePlatform.Android;
		UnityEngine.Random.seed = 28;
		Host.Load(Levels.Order, Levels.Build, 0);
		string line;
		while (Host.quitRequests == 0 && (line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			Console.WriteLine("> " + line);
			switch (words[0]) {
			case "frames":
				for (int i = 0; i < int.Parse(words[1]) && Host.quitRequests == 0; i++) Host.Frame();
				continue;
			case "click":
				Host.Click(float.Parse(words[1]), float.Parse(words[2]));
				break;
			case "key":
				Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
				break;
			case "pause":
			case "resume":
				Host.Pause(words[0] == "pause");
				break;
			case "screen":
				foreach (string shown in Host.OnScreen()) Console.WriteLine("  " + shown);
				continue;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				continue;
			}
			Host.Frame();
		}
		// A level load under way when the input ends is let finish.
		for (int i = 0; i < 60 && Host.quitRequests == 0 && Application.isLoadingLevel; i++) Host.Frame();
		if (Host.quitRequests > 0) Host.Quit();
	}
}
