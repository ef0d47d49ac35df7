// The start: plays Unity's part. Builds the shared objects, loads a scene and feeds it commands.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Runner
{
	// Boots the game as Unity would: shared objects first, then the scene; false when the scene is unknown
	public static bool Boot(string scene, string prefs = "prefs", int level = 0, bool edit = false)
	{
		// Host state is cleared first, so each Boot starts from nothing that an earlier boot
		// registered or built.
		Host.Reset();
		Host.PrefsFolder = prefs;
		Prime31.Facebook.Output = Host.Output;
		// Every public static method of Scenes with no parameters becomes a scene under its own
		// name, such as Game2LockOut. Public statics that take parameters are skipped.
		foreach (MethodInfo method in typeof(Scenes).GetMethods(BindingFlags.Public | BindingFlags.Static))
		{
			if (method.GetParameters().Length == 0)
			{
				MethodInfo build = method;
				Host.RegisterScene(build.Name, () => build.Invoke(null, null));
			}
		}
		// An unknown scene name fails here, before anything is built.
		if (!Host.HasScene(scene))
		{
			return false;
		}
		// The shared objects are built and run for one frame before the scene loads, so tGlobals
		// and tPlayer exist when the scene's own code reads them.
		Host.Build(Common.Build);
		Host.Frame();
		tGlobals.Get().m_editorRootPath = Path.GetFullPath(Host.ResourcesFolder) + "/";		// as in Unity's editor: Save changes the level the game loads
		for (int i = 0; i < (int)tGameData.eGameType.Max; i++)
		{
			// Scene names map to game types by number: "Game3DownToTheWire" starts with "Game3",
			// so it sets type index 2.
			if (scene.StartsWith("Game" + (i + 1)))
			{
				// As the map screen does when a level is chosen
				tGlobals.Get().m_gameType = (tGameData.eGameType)i;
				tGlobals.Get().m_levelNum = level;
				tGlobals.Get().m_bGetEditingFlagFromGlobals = true;
				tGlobals.Get().m_bEditing = edit;
				// A player with no chapter yet is put on LiftShaft.
				if (tPlayer.Get().GetCurrentChapter() == tGameData.eChapter.None)
				{
					tPlayer.Get().SetCurrentChapter(tGameData.eChapter.LiftShaft);
				}
			}
		}
		Application.LoadLevel(scene);
		Host.Frame();
		return true;
	}

	/// <summary>
	/// The invariant culture makes "1.5" parse the same way in every locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public static void Command(string line)
	{
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with # are skipped.
		if (w.Length == 0 || w[0].StartsWith("#"))
		{
			return;
		}
		switch (w[0])
		{
			case "frames": Host.Frames(int.Parse(w[1])); break;
			case "mouse": Host.SetMouse(F(w[1]), F(w[2])); Host.Frame(); break;
			case "down": Host.SetMouseButton(true); Host.Frame(); break;
			case "up": Host.SetMouseButton(false); Host.Frame(); break;
			// A click takes three frames: a move, a press and a release.
			case "click": Command("mouse " + w[1] + " " + w[2]); Command("down"); Command("up"); break;
			case "drag":
				Command("mouse " + w[1] + " " + w[2]);
				Command("down");
				// The drag moves in ten equal steps, one frame each. For "drag 0 0 100 50", step 1
				// is at (10, 5) and step 10 is at (100, 50).
				for (int i = 1; i <= 10; i++)
				{
					Host.SetMouse(F(w[1]) + (F(w[3]) - F(w[1])) * i / 10, F(w[2]) + (F(w[4]) - F(w[2])) * i / 10);
					Host.Frame();
				}
				Command("up");
				break;
			case "key": Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); Host.Frame(); break;
			// The text is whatever follows "type ". PadRight makes a bare "type" give an empty
			// string. The escapes \b and \n become a backspace and a newline.
			case "type": Host.Type(line.TrimStart().PadRight(5).Substring(5).Replace("\\b", "\b").Replace("\\n", "\n")); Host.Frame(); break;
			case "screen": Host.SetScreen(int.Parse(w[1]), int.Parse(w[2])); Host.Frame(); break;
			case "look": foreach (string l in Host.Look()) Host.Print(l); break;
			default: Host.Print("error: unknown command " + line.Trim()); break;
		}
	}

	public static int Main(string[] args)
	{
		string prefs = "prefs";
		int level = 0;
		bool edit = false;
		int a = 0;
		// Leading "--" options are read first. --prefs and --level take the next argument, and
		// unknown options are ignored.
		for (; a < args.Length && args[a].StartsWith("--"); a++)
		{
			if (args[a] == "--prefs") prefs = args[++a];
			else if (args[a] == "--level") level = int.Parse(args[++a]);
			else if (args[a] == "--edit") edit = true;
		}
		if (a >= args.Length)
		{
			Console.Error.WriteLine("usage: example [--prefs DIR] [--level N] [--edit] SCENE [SCRIPT]");
			return 2;
		}
		if (!Boot(args[a], prefs, level, edit))
		{
			Console.Error.WriteLine("error: no scene " + args[a]);
			return 1;
		}
		// Commands come from the script file when one is given, otherwise from standard input.
		TextReader script = a + 1 < args.Length ? new StreamReader(args[a + 1]) : Console.In;
		string line;
		while ((line = script.ReadLine()) != null)
		{
			Command(line);
		}
		return 0;
	}
}
