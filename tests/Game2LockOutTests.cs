using System;
using System.IO;
using UnityEngine;
using Xunit;

// Lock Out played through the example's scene with the mouse; a cell is 80 pixels on screen
public class Game2LockOutTests
{
	/// <summary>
	/// Screen pixels per grid cell, used by Slide.
	/// </summary>
	const int Cell = 80;

	internal static StringWriter Boot(string prefs, bool edit = false)
	{
		StringWriter output = new StringWriter();
		Host.Output = output;
		Runner.Boot("Game2LockOut", prefs, 0, edit);
		return output;
	}

	internal static string NewPrefs()
	{
		return Path.Combine(Path.GetTempPath(), "lockout-" + Guid.NewGuid());
	}

	// Screen position of the n-th object of that name that look shows
	internal static Vector2 At(string name, int n = 0)
	{
		foreach (string line in Host.Look())
		{
			string[] w = line.Trim().Split(' ');
			// n counts down across matches, so n = 1 returns the second match. The "@" check skips
			// lines without a position.
			if (w[0] == name && w[1] == "@" && n-- == 0)
			{
				string[] xy = w[2].Split(',');
				return new Vector2(float.Parse(xy[0]), float.Parse(xy[1]));
			}
		}
		// Returned when no such object is shown.
		return new Vector2(-1, -1);
	}

	static void Mouse(Vector2 p)
	{
		Runner.Command("mouse " + p.x + " " + p.y);
	}

	internal static void Click(Vector2 p)
	{
		Runner.Command("click " + p.x + " " + p.y);
	}

	// Holds a piece and moves the mouse cell by cell (dx, dy in cells, pairs), giving the piece frames to follow
	internal static void Slide(Vector2 from, params int[] moves)
	{
		Mouse(from);
		Runner.Command("down");
		for (int i = 0; i < moves.Length; i += 2)
		{
			// dy counts rows downward, and screen y grows upward, so (0, 1) lowers y by 80.
			from += new Vector2(moves[i] * Cell, -moves[i + 1] * Cell);
			Mouse(from);
			Runner.Command("frames 3");
		}
		Runner.Command("up");
		Runner.Command("frames 3");
	}

	// Past the intro, the help closed when it is open
	internal static void Start()
	{
		Runner.Command("frames 105");
		// The help is up only on the type's first play with these prefs, so HelpNext is clicked
		// only when it is shown.
		if (tPauseMenu.Get().gameObject.active)
		{
			Click(At("HelpNext"));
		}
	}

	internal static void SolveLevel1()
	{
		Vector2 red = At("Plug"), green = At("Plug", 1);
		// Red goes three cells right and green goes four.
		Slide(red, 1, 0, 1, 0, 1, 0);
		Slide(green, 1, 0, 1, 0, 1, 0, 1, 0);
	}

	internal static tPuzzleID Level1()
	{
		return new tPuzzleID { m_gameType = tGameData.eGameType.LockOut, m_levelNumber = 0 };
	}

	[Fact]
	public void Level1SolvedWithTheMouseReturnsToTheMap()
	{
		StringWriter output = Boot(NewPrefs());
		Start();
		SolveLevel1();
		// Up to 300 frames, stopping as soon as a map scene is written.
		for (int i = 0; i < 300 && !output.ToString().Contains("scene MapScreen"); i++)
		{
			Host.Frame();
		}
		Assert.True(tPlayer.Get().GetBestTime(Level1()) >= 0);
		Assert.Contains("text WellDone: Well done!", output.ToString());
		Assert.Contains(Environment.NewLine + "scene MapScreen1LiftShaft", output.ToString());
	}

	[Fact]
	public void PlugsStopAtWallsAndPlugsLockOnlyInTheirColourAndStayLocked()
	{
		Boot(NewPrefs());
		Start();
		Vector2 red = At("Plug"), green = At("Plug", 1);

		// Up into the wall, and the green plug up past the red one: refused
		Slide(red, 0, -1);
		Slide(green, 0, -1, 0, -1);
		Assert.Equal(red, At("Plug"));
		// Green's first step up is taken and its second is refused, so it ends 80 pixels higher.
		Assert.Equal(green + new Vector2(0, Cell), At("Plug", 1));

		// The red plug along onto the green socket stays unlocked; into its own it locks, and then holds
		Slide(red, 1, 0, 1, 0, 1, 0, 1, 0, 0, 1, 0, 1);
		Assert.False(Plugs()[0].IsLocked());
		Slide(At("Plug"), 0, -1, 0, -1, -1, 0);
		Assert.True(Plugs()[0].IsLocked());
		Vector2 locked = At("Plug");
		Slide(locked, -1, 0);
		Assert.Equal(locked, At("Plug"));
		Assert.True(tGameControl.Get().IsPlaying());
	}

	static tLOObj[] Plugs()
	{
		return Array.FindAll((tLOObj[])UnityEngine.Object.FindObjectsOfType(typeof(tLOObj)), o => o.GetObjType() == tLOObj.eObjType.Plug);
	}

	[Fact]
	public void EditorAddsAPlugAndSavesALevelThatReadsBack()
	{
		using ResourcesCopy resources = new ResourcesCopy();
		string prefs = NewPrefs();
		Boot(prefs, true);
		Runner.Command("frames 5");
		Click(At("ColourButton"));
		Click(At("ColourButton"));
		Vector2 plugButton = At("NewObjectButton", 1), centre = At("Grid");
		Runner.Command("drag " + plugButton.x + " " + plugButton.y + " " + centre.x + " " + centre.y);
		Click(At("Save"));

		string saved = File.ReadAllText(resources.Level("lock", 1));
		Assert.Equal(7, saved.Split("\r\n", StringSplitOptions.RemoveEmptyEntries).Length);
		Assert.Contains("Obj,Plug,2,2,2\r\n", saved);
		tLOGameManager.Get().SetupLevel(saved);
		Runner.Command("frames 1");
		Assert.False(tLOGameManager.Get().CellIsClear(2, 2));
		// Saving straight after loading gives the same text, so loading and saving round-trip this
		// level exactly.
		Assert.Equal(saved, tLOGameManager.Get().CreateSaveBuffer());
	}
}
