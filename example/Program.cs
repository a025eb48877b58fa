using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Plays the engine's part: loads a scene and runs frames on commands read one a line from
/// standard input.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "splash";
		foreach (string arg in args)
		{
			if (arg == "--editor") Player.SetPlatform(RuntimePlatform.WindowsEditor);
			// The example stands in for the menu that would choose the mode.
			else if (arg == "--zen") TheGame.GameMode = TheGame.MODE.ZEN;
			else scene = arg;
		}
		Scenes.Register();
		Player.Load(scene);
		// The engine shows a scene's first frame at once, so its GUI can be tapped by the first command.
		Player.Frame();

		string line;
		while (!Player.Quitting && (line = Console.ReadLine()) != null)
		{
			int hash = line.IndexOf('#');
			if (hash >= 0) line = line.Substring(0, hash);
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
			try
			{
				Run(words[0], rest);
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException)
			{
				Console.WriteLine("? " + line.Trim());
			}
		}
		return 0;
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static bool Numbers(string rest, int count, out float[] values)
	{
		string[] parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		values = new float[parts.Length];
		if (parts.Length != count) return false;
		for (int i = 0; i < count; i++)
			if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i])) return false;
		return true;
	}

	static void Run(string command, string rest)
	{
		float[] n;
		switch (command)
		{
			case "wait":
				Player.Wait(F(rest));
				break;
			case "tap":
				if (Numbers(rest, 2, out n)) Player.Tap(n[0], n[1]);
				else if (!Player.Tap(rest)) Console.WriteLine("nothing named " + rest + " to tap");
				break;
			case "swipe":
				if (Numbers(rest, 4, out n)) Player.Swipe(n[0], n[1], n[2], n[3]);
				else if (!Player.Swipe(rest)) Console.WriteLine("nothing named " + rest + " on screen to swipe");
				break;
			case "key":
				Player.Key((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
				break;
			case "type":
				Player.TypeText(rest);
				break;
			case "menu":
				// The object's name may hold spaces too: the first split that names an object and item wins.
				bool ran = false;
				for (int split = rest.IndexOf(' '); split > 0 && !ran; split = rest.IndexOf(' ', split + 1))
					ran = Player.Menu(rest.Substring(0, split), rest.Substring(split + 1).Trim());
				if (!ran) Console.WriteLine("no menu item " + rest);
				break;
			case "show":
				foreach (string shown in Player.Show()) Console.WriteLine(shown);
				break;
			case "tree":
				foreach (string shown in Player.Tree(rest)) Console.WriteLine(shown);
				break;
			default:
				Console.WriteLine("? " + command);
				break;
		}
	}
}
