using System;
using System.IO;
using UnityEngine;
using Xunit;

public class Game6ChemicalReactionTests
{
	StringWriter m_out = new StringWriter();

	// Boots the puzzle at level 1 (the map it returns to may be another branch's: an empty one stands in) and plays past the intro
	void Boot()
	{
		Host.Output = m_out;
		Runner.Boot("Game6ChemicalReaction", Path.Combine(Path.GetTempPath(), "chemical-" + Guid.NewGuid()));
		Runner.Command("frames 150");
		Runner.Command("click 860 60");	// the help opens the first time the type is played: Next closes it
	}

	// The screen point of cell (x, y): the grid's box, as the 3D camera sees it, split in 7 x 6 cells
	static string At(float x, float y)
	{
		Bounds b = Array.Find((BoxCollider[])UnityEngine.Object.FindObjectsOfType(typeof(BoxCollider)), c => c.name == "Grid").bounds;
		// This is the cell's centre. y is measured down from the top of the box, so row 0 is the
		// top row.
		Vector3 p = tGameControl.Get().m_game3DCamera.WorldToScreenPoint(new Vector3(b.min.x + (x + 0.5f) * b.size.x / 7, b.max.y - (y + 0.5f) * b.size.y / 6, 0));
		return (int)Math.Round(p.x) + " " + (int)Math.Round(p.y);
	}

	static string Seen(string piece, int x, int y)
	{
		return "  " + piece + " @ " + At(x, y).Replace(' ', ',');
	}

	static void Slide(int x, int y, float toX)
	{
		// The target column is a float, so -1 lands off the grid's left edge.
		Runner.Command("drag " + At(x, y) + " " + At(toX, y));
		// The 40 frames let a slide, any fall and any vanishing finish.
		Runner.Command("frames 40");
	}

	[Fact]
	public void Level1SolvedByMouseCompletesAndReturnsToTheMap()
	{
		Boot();
		tPuzzleID id = new tPuzzleID();
		id.m_gameType = tGameData.eGameType.ChemicalReaction;
		id.m_levelNumber = 0;

		// red over the gap: it falls beside the other red and both vanish; the blues are left, so not complete yet
		Slide(2, 3, 3);
		Assert.DoesNotContain(Host.Look(), l => l.StartsWith("  Red @"));
		Assert.True(tGameControl.Get().IsPlaying());
		Assert.True(tPlayer.Get().GetBestTime(id) < 0);

		Slide(6, 3, 5);
		Runner.Command("frames 300");
		Assert.True(tPlayer.Get().GetBestTime(id) >= 0);
		string text = m_out.ToString();
		Assert.True(text.IndexOf("text WellDone: Well done!") >= 0);
		Assert.True(text.IndexOf("scene MapScreen1LiftShaft") > text.IndexOf("text WellDone: Well done!"));
	}

	[Fact]
	public void ATileStopsAtWallsAndTheGridsEdgeFallsIntoAFreedCellAndOtherColoursStay()
	{
		Boot();
		// Rows count down from the top. Red at (0,3) rests on blue at (0,4), and blue rests on the
		// wall at (0,5). The wall at (1,3) blocks red to the right, and the one at (1,5) holds
		// blue after it moves.
		tChemicalGameManager.Get().SetupLevel("Obj,Wall,0,0,5\nObj,Wall,0,1,5\nObj,Wall,0,1,3\nObj,Tile,0,0,3\nObj,Tile,2,0,4\n");
		tChemicalGameManager.Get().Play();
		Runner.Command("frames 5");
		// Only output after this mark is checked for sounds.
		int before = m_out.ToString().Length;

		// red pushed off the grid, then into the wall: refused, it stays and makes no sound
		Slide(0, 3, -1);
		Slide(0, 3, 1);
		Assert.DoesNotContain("sound", m_out.ToString().Substring(before));
		Assert.Contains(Seen("Red", 0, 3), Host.Look());

		// blue slides out from under red: red falls beside it and, another colour, neither vanishes
		Slide(0, 4, 1);
		Assert.Contains(Seen("Blue", 1, 4), Host.Look());
		Assert.Contains(Seen("Red", 0, 4), Host.Look());
		Assert.True(tGameControl.Get().IsPlaying());
	}
}
