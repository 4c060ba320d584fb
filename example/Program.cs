// The host's part: starts the boot scene (or --scene NAME), runs frames and takes commands on
// standard input, one a line, until its end or until the game quits.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = Scenes.Boot;
		bool edit = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
			else if (args[i] == "--seed" && i + 1 < args.Length) UnityEngine.Random.seed = int.Parse(args[++i]);
			else if (args[i] == "--edit")
			{
				edit = true;
				if (i + 1 < args.Length && !args[i + 1].StartsWith("--")) scene = args[++i];
			}
		}
		Scenes.RegisterAll();
		if (!Player.HasScene(scene))
		{
			Console.Error.WriteLine("no scene " + scene);
			return 1;
		}
		if (edit)
		{
			Application.isPlaying = false;
			Player.Start(scene);
			Player.EditModeUpdate();
			Console.Write(Host.PrintScreen());
			// The previewed props, as children of their tiles.
			foreach (GameObject g in GameObject.FindGameObjectsWithTag("props"))
			{
				Transform t = g.transform;
				Console.WriteLine("  props " + g.name + (t.parent != null ? " on " + t.parent.name : "") + " at " + t.localPosition
					+ " rotated " + t.localRotation.eulerAngles);
			}
			foreach (string line in Player.Lines) Console.WriteLine("  line " + line);
			return 0;
		}
		Player.Start(scene);
		string command;
		while (!Player.QuitRequested && (command = Console.ReadLine()) != null)
		{
			try
			{
				if (!Host.Command(command, Console.Out)) Console.WriteLine("unknown command: " + command);
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				Console.WriteLine("bad command: " + command);
			}
		}
		// The game has quit: a last print shows what it did before.
		if (Player.QuitRequested) Console.Write(Host.PrintScreen());
		return 0;
	}
}
