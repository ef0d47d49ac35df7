/*
 * Drives the pipe puzzle through the runner's text commands and checks four things: completion,
 * clicks refused during a turn, colour mixing and the editor's save. Each boot gets its own output
 * writer and preferences folder, so the first-play help opens and the click at 860 60 closes it.
 * Cells are found by their grid coordinates and clicked where the 3D camera projects them. A click
 * turns a cell one step, with 3 wrapping to 0.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class Game4PipeFitterTests
{
	static StringWriter Boot(int level = 0, bool edit = false)
	{
		StringWriter output = new StringWriter();
		Host.Output = output;
		string prefs = Path.Combine(Path.GetTempPath(), "pipe" + Guid.NewGuid().ToString("N"));
		Runner.Boot("Game4PipeFitter", prefs, level, edit);
		Runner.Command("frames 120");
		if (!edit)
		{
			Runner.Command("click 860 60");	// the help opens the first time the type is played: Next closes it
		}
		return output;
	}

	static tPGCell Cell(int x, int y)
	{
		foreach (tPGCell cell in tPGGridManager.Get().m_grid)
		{
			if (cell.GetX() == x && cell.GetY() == y)
			{
				return cell;
			}
		}
		return null;
	}

	static string At(tPGCell cell)
	{
		Vector3 p = tGameControl.Get().m_game3DCamera.WorldToScreenPoint(cell.transform.position);
		return Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y);
	}

	// The file's rotations solve the level; every cell starts turned at random
	static void Solve(int x, int y, int rot)
	{
		// Clicks until the cell shows the wanted rotation, stopping early once input is not
		// allowed. Example: from rotation 3 to 1 takes two clicks, 3 to 0, then 0 to 1.
		while (Cell(x, y).GetRotation() != rot && tPGGridManager.Get().InputAllowed())
		{
			Runner.Command("click " + At(Cell(x, y)));
			// Twelve frames let the turn finish, since a click during a turn is refused, as the
			// second test checks.
			Runner.Command("frames 12");
		}
	}

	[Fact]
	public void Level1SolvedByClicksCompletesAndReturnsToTheMap()
	{
		StringWriter output = Boot();
		Solve(0, 0, 1);
		Solve(1, 0, 2);
		// Only the parity of this cell's rotation matters here: an even rotation is left as it is,
		// an odd one is turned to 0.
		if (Cell(1, 1).GetRotation() % 2 != 0)
		{
			Solve(1, 1, 0);
		}
		Solve(1, 2, 0);
		Runner.Command("frames 400");

		tPuzzleID id = new tPuzzleID();
		id.m_gameType = tGameData.eGameType.PipeFitter;
		id.m_levelNumber = 0;
		Assert.True(tPlayer.Get().GetBestTime(id) >= 0);
		string text = output.ToString();
		Assert.Contains("sound PFConnection", text);
		Assert.Contains("text WellDone: Well done!", text);
		Assert.Contains("\nscene MapScreen1LiftShaft", text);
	}

	[Fact]
	public void ClickWhileACellTurnsIsRefused()
	{
		Boot();
		int first = Cell(0, 0).GetRotation(), second = Cell(2, 2).GetRotation();
		Runner.Command("click " + At(Cell(0, 0)));
		Runner.Command("click " + At(Cell(2, 2)));
		Runner.Command("frames 12");
		// The first click turned (0,0) one step, with the mask wrapping 3 to 0. The second, sent
		// before that turn ended, left (2,2) as it was.
		Assert.Equal((first + 1) & 3, Cell(0, 0).GetRotation());
		Assert.Equal(second, Cell(2, 2).GetRotation());
	}

	[Fact]
	public void ColoursMixAtJoinsStayApartOnBridgesAndBulbsMustFaceTheFlow()
	{
		Boot(1);
		tPGGridManager grid = tPGGridManager.Get();
		// Sets each object to the rotation the level file gives it. Field 2 is the rotation, and
		// fields 4 and 5 are the cell's x and y.
		foreach (string line in ((TextAsset)Resources.Load("LevelData/pipe/pipe02")).text.Split('\n'))
		{
			string[] t = line.Split(',');
			if (t[0] == "Obj")
			{
				Cell(int.Parse(t[4]), int.Parse(t[5])).SetRotation(int.Parse(t[2]));
			}
		}
		grid.MixColours();
		Assert.True(Cell(4, 2).IsCorrectColour());		// red and green make yellow
		Assert.True(Cell(3, 4).IsCorrectColour());		// blue crosses the yellow pipe unmixed

		Cell(2, 2).SetRotation(1);						// the tee turned away from red: green alone
		Cell(3, 4).SetRotation(1);						// the blue bulb turned from its pipe
		grid.MixColours();
		Assert.False(Cell(4, 2).IsCorrectColour());
		Assert.False(Cell(3, 4).IsCorrectColour());
	}

	[Fact]
	public void EditedCellIsSavedAndSetUpAgainInPlace()
	{
		using ResourcesCopy resources = new ResourcesCopy();
		string prefs = Path.Combine(Path.GetTempPath(), "pipe" + Guid.NewGuid().ToString("N"));
		Host.Output = new StringWriter();
		Runner.Boot("Game4PipeFitter", prefs, 0, true);
		Runner.Command("frames 30");
		Runner.Command("click 124 320");				// colour button: green next
		Runner.Command("drag 887 97 647 153");		// the Bulb from the palette onto cell (2, 2)
		Runner.Command("click 80 30");					// Save

		string saved = File.ReadAllText(resources.Level("pipe", 1));
		// The saved object line has rotation 0 and cell (2, 2); SetupLevel then reads the same
		// text back into the grid.
		Assert.Contains("Obj,Bulb,0,2,2,2\r\n", saved);
		tPGGridManager.Get().SetupLevel(saved);
		Assert.Equal(tPGCell.eCellType.Bulb, Cell(2, 2).GetCellType());
		Assert.Equal(2, Cell(2, 2).GetCoreColour());
	}
}
