using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class Game5DirectCurrentTests
{
	/// <summary>
	/// xUnit makes a new instance for every test, so each test gets its own output.
	/// </summary>
	StringWriter m_output = new StringWriter();

	// Boots the scene and waits for play; the pieces as look shows them, in the level file's order (power first)
	List<Vector2> Boot(int level = 0, bool edit = false)
	{
		Host.Output = m_output;
		string prefs = Path.Combine(Path.GetTempPath(), "current-" + Guid.NewGuid());
		Assert.True(Runner.Boot("Game5DirectCurrent", prefs, level, edit));
		Runner.Command("frames 100");
		if (!edit)
		{
			Runner.Command("click 860 60");	// the help opens the first time the type is played: Next closes it
		}
		return Pieces();
	}

	static List<Vector2> Pieces()
	{
		List<Vector2> pieces = new List<Vector2>();
		foreach (string line in Host.Look())
		{
			if (line.StartsWith("  Target @ "))
			{
				// "  Target @ " is 11 characters, which leaves "x,y".
				string[] xy = line.Substring(11).Split(',');
				pieces.Add(new Vector2(int.Parse(xy[0]), int.Parse(xy[1])));
			}
		}
		return pieces;
	}

	static void Drag(Vector2 from, Vector2 to)
	{
		Runner.Command(string.Format("drag {0} {1} {2} {3}", from.x, from.y, to.x, to.y));
		Runner.Command("frames 2");
	}

	// Whether the piece look shows at this point is lit
	static bool Lit(Vector2 piece)
	{
		foreach (tDirectObj obj in (tDirectObj[])UnityEngine.Object.FindObjectsOfType(typeof(tDirectObj)))
		{
			Vector2 at = tGameControl.Get().m_game3DCamera.WorldToScreenPoint(obj.transform.position);
			if (((Vector3)(at - piece)).magnitude < 1)
			{
				return obj.IsLit();
			}
		}
		// With no object within a pixel of the point, the piece reads as unlit.
		return false;
	}

	[Fact]
	public void LevelOneSolvedByDraggingPowerReturnsToTheMapWithABestTime()
	{
		// Two power objects in the inventory, two components: the beam must pass over both, so the power goes beyond each end
		List<Vector2> p = Boot();
		Assert.Equal(4, p.Count);
		// This is half the gap between the components. With them at (300,300) and (400,300), the
		// power objects go to (250,300) and (450,300).
		Vector2 half = (p[3] - p[2]) * 0.5f;
		Drag(p[0], p[2] - half);
		// One power object alone makes no beam.
		Assert.False(Lit(p[2]));
		Drag(p[1], p[3] + half);
		Assert.True(Lit(p[2]) && Lit(p[3]));
		Runner.Command("frames 300");

		tPuzzleID id = new tPuzzleID();
		id.m_gameType = tGameData.eGameType.DirectCurrent;
		id.m_levelNumber = 0;
		Assert.True(tPlayer.Get().GetBestTime(id) >= 0);
		string output = m_output.ToString();
		Assert.Contains("text WellDone: Well done!", output);
		// Well done is shown before the map scene loads.
		Assert.True(output.IndexOf("Well done!") < output.IndexOf("scene MapScreen1LiftShaft"));
	}

	[Fact]
	public void APowerCellDraggedWhilePausedStaysAndMovesAfterResume()
	{
		List<Vector2> p = Boot();
		Runner.Command("click 910 600");	// Pause
		Drag(p[0], p[2]);
		Assert.Equal(p, Pieces());

		Runner.Command("click 480 400");	// Resume
		Drag(p[0], p[2]);
		Assert.NotEqual(p, Pieces());
	}

	[Fact]
	public void ComponentsStayPutPowerStaysOnTheGridAndANearMissLightsNothing()
	{
		List<Vector2> p = Boot();
		Drag(p[2], new Vector2(380, 320));
		Assert.Equal(p[2], Pieces()[2]);
		// Dragged past the grid's right edge (x 680), the power object stops on it
		Drag(p[0], new Vector2(900, 300));
		Assert.Equal(new Vector2(680, 300), Pieces()[0]);
		// A beam 20 pixels above the components lights neither
		Vector2 half = (p[3] - p[2]) * 0.5f, up = new Vector2(0, 20);
		// The first power object now sits at (680,300), so its position is read again.
		Drag(Pieces()[0], p[2] - half + up);
		Drag(p[1], p[3] + half + up);
		Assert.False(Lit(p[2]) || Lit(p[3]));
		Runner.Command("frames 30");
		Assert.True(tGameControl.Get().IsPlaying());
	}

	[Fact]
	public void ThreePowerObjectsCloseTheirBeamsIntoALoop()
	{
		// Level 2: components on each side of a triangle, the last side running from the third power object back to the first;
		// its corners, level (100,100), (900,100), (500,900), are at pixels 80+0.6X, 120+0.4Y
		List<Vector2> p = Boot(1);
		Assert.Equal(7, p.Count);
		// By the rule above, (100,100) is (80+60, 120+40) = (140,160), (900,100) is (620,160), and
		// (500,900) is (380,480).
		Drag(p[0], new Vector2(140, 160));
		Drag(p[1], new Vector2(620, 160));
		// Until the third object is placed, the closing side stays unlit.
		Assert.False(Lit(p[6]));
		Drag(p[2], new Vector2(380, 480));
		Assert.True(Lit(p[3]) && Lit(p[4]) && Lit(p[5]) && Lit(p[6]));
		Runner.Command("frames 300");
		Assert.Contains("scene MapScreen1LiftShaft", m_output.ToString());
	}

	[Fact]
	public void EditorPlacesAPaletteObjectWhereDroppedAndSavesIt()
	{
		using ResourcesCopy resources = new ResourcesCopy();
		Boot(0, true);
		// The drop point maps back to level units by the pixel rule: (440 - 80) / 0.6 = 600 and
		// (360 - 120) / 0.4 = 600.
		Runner.Command("drag 780 220 440 360");
		Runner.Command("frames 2");
		Assert.Contains(new Vector2(440, 360), Pieces());
		Runner.Command("click 80 40");
		string path = tGlobals.Get().m_editorRootPath + "LevelData/current/current01.txt";
		string saved = File.ReadAllText(path);
		Assert.Contains("Obj,Power,600,600", saved);
		// Read back into the game, the new object is where it was dropped
		tDirectGameManager.Get().SetupLevel(saved);
		Runner.Command("frames 1");
		// These are the level's four pieces plus the one just placed.
		Assert.Equal(5, Pieces().Count);
		Assert.Contains(Pieces(), q => ((Vector3)(q - new Vector2(440, 360))).magnitude <= 1);
	}
}
