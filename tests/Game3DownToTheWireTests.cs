using System;
using System.IO;
using UnityEngine;
using Xunit;

public class Game3DownToTheWireTests
{
	StringWriter m_out = new StringWriter();

	// Boots the puzzle at level 1 (the map it returns to may be another branch's: an empty one stands in) and plays past the intro
	void Boot()
	{
		Host.Output = m_out;
		Runner.Boot("Game3DownToTheWire", Path.Combine(Path.GetTempPath(), "wire-" + Guid.NewGuid()));
		Runner.Command("frames 100");
		Runner.Command("click 860 60");	// the help opens the first time the type is played: Next closes it
	}

	// The screen point of cell (x, y) of a size x size level: the grid's box, as the 3D camera sees it, split in cells
	static string At(int x, int y, int size)
	{
		// The first BoxCollider named "Grid"; its bounds are in world units.
		Bounds b = Array.Find((BoxCollider[])UnityEngine.Object.FindObjectsOfType(typeof(BoxCollider)), c => c.name == "Grid").bounds;
		// The centre of the cell: x counts from the left edge, y from the top edge. For example,
		// cell (0,0) of 5 lies a tenth of the width and height in from the top-left corner.
		Vector3 p = tGameControl.Get().m_game3DCamera.WorldToScreenPoint(new Vector3(b.min.x + (x + 0.5f) * b.size.x / size, b.max.y - (y + 0.5f) * b.size.y / size, 0));
		return (int)Math.Round(p.x) + " " + (int)Math.Round(p.y);
	}

	// A piece as look shows it on cell (x, y) of a 5 x 5 level
	static string Seen(string piece, int x, int y)
	{
		// Look lines are "  name @ x,y", indented two spaces.
		return "  " + piece + " @ " + At(x, y, 5).Replace(' ', ',');
	}

	// Presses on the first cell, moves through the others a frame each and lets go
	static void Draw(int size, params int[] cells)
	{
		Runner.Command("mouse " + At(cells[0], cells[1], size));
		Runner.Command("down");
		for (int i = 2; i < cells.Length; i += 2)
		{
			Runner.Command("mouse " + At(cells[i], cells[i + 1], size));
		}
		Runner.Command("up");
	}

	[Fact]
	public void Level1JoinedByMouseCompletesAndReturnsToTheMap()
	{
		Boot();
		Draw(5, 0, 0, 1, 0, 2, 0);
		Draw(5, 0, 4, 1, 4, 2, 4, 3, 4, 4, 4);
		Draw(5, 4, 0, 4, 1, 4, 2, 3, 2);
		Runner.Command("frames 300");

		tPuzzleID id = new tPuzzleID();
		id.m_gameType = tGameData.eGameType.DownToTheWire;
		id.m_levelNumber = 0;
		Assert.True(tPlayer.Get().GetBestTime(id) >= 0);
		string text = m_out.ToString();
		Assert.True(text.IndexOf("text WellDone: Well done!") >= 0);
		Assert.True(text.IndexOf("scene MapScreen1LiftShaft") > text.IndexOf("text WellDone: Well done!"));
	}

	[Fact]
	public void AnotherColoursTerminalRefusesALineAndCrossingAnotherColoursLineCutsIt()
	{
		Boot();
		tWireObj[,] grid = tWireGridManager.Get().m_grid;

		// red from (4,0) stops at (3,0): blue's terminal at (2,0) is left as it was
		Draw(5, 4, 0, 3, 0, 2, 0);
		// Colour numbers here: 0 blue, 1 green, 2 red.
		Assert.True(grid[2, 0].IsEmptyTerminal() && grid[2, 0].GetColour() == 0);
		Assert.Equal(2, grid[3, 0].GetColour());
		Assert.Contains(Seen("Stub", 3, 0), Host.Look());

		// green up from (0,4) to (0,1); blue down from (0,0) takes (0,1) and green keeps (0,3) and (0,2)
		Draw(5, 0, 4, 0, 3, 0, 2, 0, 1);
		Draw(5, 0, 0, 0, 1);
		Assert.Equal(0, grid[0, 1].GetColour());
		Assert.Equal(1, grid[0, 2].GetColour());
		Assert.Equal(1, grid[0, 3].GetColour());
		Assert.Contains(Seen("Stub", 0, 2), Host.Look());
	}

	[Fact]
	public void TheBugCutsTheLineUnderItAndALineJoinedThroughItsSquareKillsIt()
	{
		Boot();
		tWireGridManager manager = tWireGridManager.Get();

		// Every square a terminal but the centre, where the bug must come after a second
		manager.SetupLevel("Width,3\nHeight,3\nBugAppear,1\nBugRemain,30\nTerminal,0,0,1\nTerminal,0,2,1\nTerminal,1,0,0\nTerminal,1,2,0\nTerminal,2,0,2\nTerminal,2,2,2\nTerminal,3,1,0\nTerminal,3,1,2\n");
		manager.Play();
		Runner.Command("mouse " + At(0, 1, 3));
		Runner.Command("down");
		Runner.Command("mouse " + At(1, 1, 3));
		Assert.Equal(0, manager.m_grid[1, 1].GetColour());
		// 40 frames is about 1.3 s, past the 1 s BugAppear. The bug cuts the held line, leaving
		// (0,1) an empty terminal.
		Runner.Command("frames 40");
		Runner.Command("up");
		Assert.Contains("sound WhatsAppNext", m_out.ToString());
		Assert.True(manager.m_grid[1, 1] == null && manager.m_grid[0, 1].IsEmptyTerminal());

		// The same line drawn again joins the colour 0 terminals through the bug's square, which
		// kills it.
		Draw(3, 0, 1, 1, 1, 2, 1);
		Runner.Command("frames 2");
		Assert.True(manager.m_grid[2, 1].IsTerminalConnected());
		Assert.Contains("sound WhatsAppClose", m_out.ToString());
	}
}
