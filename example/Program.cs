using System;
using System.Globalization;
using System.Linq;
using TextFx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host: registers the levels, loads the first one, then reads commands from standard input,
/// one a line:
///   wait SECONDS         runs frames of 0.02 s
///   tap OBJECT METHOD    a tap on a button: GameObject.Find(OBJECT).SendMessage(METHOD)
/// After each command it prints the level's name and the text of every active Text and TextFxNative.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		Host.Load("logo");
		PrintScreen();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 2 && w[0] == "wait" && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
				Host.Run(seconds);
			else if (w.Length == 3 && w[0] == "tap" && GameObject.Find(w[1]))
				GameObject.Find(w[1]).SendMessage(w[2]);
			else if (w.Length > 0)
				Console.WriteLine("? " + line);
			PrintScreen();
		}
	}

	// As in Unity, the scripts that are new get their Start before the screen is drawn, and so before the next tap.
	static void PrintScreen()
	{
		Host.StartPending();
		var texts = Host.Active<Behaviour>().Select(b => b is Text t ? t.text : b is TextFxNative f ? f.Text : "").Where(s => s.Length > 0);
		Console.WriteLine("[" + Application.loadedLevelName + "] " + string.Join(" | ", texts));
	}
}
