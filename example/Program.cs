using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Example start: plays the Unity host's part. It loads the main menu, then reads one command a line
/// from standard input and runs a frame of a tenth of a second after each:
/// tap METHOD [N], back, wait SECONDS, enter NAME, exit NAME, look.
/// </summary>
public static class Program
{
	public static void Main()
	{
		bool quit = false;
		Application.quitting += () => quit = true;
		Host.Build = scene => { Console.WriteLine("scene " + scene); Scenes.Build(scene); };
		Application.LoadLevel(0);
		Host.Frame(0);
		string line;
		while (!quit && (line = Console.ReadLine()) != null)
		{
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			string command = w.Length == 0 ? "" : w[0], arg = w.Length > 1 ? w[1] : null;
			switch (command)
			{
				case "tap":
					Tap(arg, w.Length > 2 ? int.Parse(w[2]) : null);
					break;
				case "back":
					Host.Key = KeyCode.Escape;
					break;
				case "wait":
					Wait(float.Parse(arg));
					break;
				case "enter":
					Host.Enter(GameObject.Find(arg));
					break;
				case "exit":
					Host.Exit(GameObject.Find(arg));
					break;
				case "look":
					break;
				default:
					Console.WriteLine("commands: tap METHOD [N], back, wait SECONDS, enter NAME, exit NAME, look");
					break;
			}
			Host.Frame(0.1f);
			// What the player sees is the frame drawn after its Update.
			if (command == "look")
				foreach (var g in Host.Scene)
					if (g.activeInHierarchy)
						Console.WriteLine("  " + g.name + (g.transform.position == default ? "" : " " + g.transform.position)
							+ (g.GetComponent<Text>() is Text t ? " \"" + t.text + "\"" : "")
							+ (g.GetComponent<Image>() is Image i ? (i.enabled ? " " + i.color : " hidden") : ""));
		}
	}

	// A tap on a UI button wired to that handler.
	public static void Tap(string method, object argument = null)
	{
		foreach (var g in Host.Scene.ToArray())
			if (g.activeInHierarchy)
				g.SendMessage(method, argument);
	}

	public static void Wait(float seconds)
	{
		for (int i = (int)Math.Round(seconds * 10); i > 0; i--)
			Host.Frame(0.1f);
	}
}
