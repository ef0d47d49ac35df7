using System;
using System.IO;
using UnityEngine;
using Xunit;

// A copy of src/Assets/Resources in a temporary folder: the game loads its levels from it, and the editor saves into it, until disposed
sealed class ResourcesCopy : IDisposable
{
	/// <summary>
	/// A random name per instance, so copies never share a folder.
	/// </summary>
	public readonly string Folder = Path.Combine(Path.GetTempPath(), "res" + Path.GetRandomFileName());

	public ResourcesCopy()
	{
		// Cleared first, so the files are copied from the default folder rather than from an
		// earlier copy.
		Host.ResourcesFolder = null;
		foreach (string file in Directory.GetFiles(Host.ResourcesFolder, "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(Folder, Path.GetRelativePath(Host.ResourcesFolder, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		Host.ResourcesFolder = Folder;
	}

	// The level file a game type loads for level n (from 1)
	public string Level(string type, int n) { return Path.Combine(Folder, "LevelData", type, type + n.ToString("00") + ".txt"); }

	/// <summary>
	/// Points the game back at the default folder.
	/// </summary>
	public void Dispose() { Host.ResourcesFolder = null; }
}

// The level editor through the built scenes: Laser Quest's palette along the bottom, Save in the EditorMenu scene
public class EditorTests : IDisposable
{
	StringWriter m_output = new StringWriter();
	string m_prefs = Path.Combine(Path.GetTempPath(), "ed" + Path.GetRandomFileName());
	/// <summary>
	/// xUnit makes a new instance per test, so each test saves into its own copy and prefs.
	/// </summary>
	ResourcesCopy m_resources = new ResourcesCopy();

	string SavedFile { get { return m_resources.Level("laser", 1); } }

	public void Dispose() { m_resources.Dispose(); }

	// Boots Laser Quest's first level for editing and drops the palette's prism on cell (5,0)
	tLQObj BootAndPlacePrism()
	{
		Host.Output = m_output;
		Runner.Boot("Game1LaserQuest", m_prefs, 0, true);
		Runner.Command("frames 60");
		// The prism's palette button is found by its type, not by its position.
		foreach (tLQObj button in tGameControl.Get().m_editorBits.GetComponentsInChildren<tLQObj>())
		{
			if (button.GetObjType() == tLQObj.eObjType.Prism)
			{
				Runner.Command("drag " + Game1LaserQuestTests.At(tGameControl.Get().m_game3DCamera, button.transform.position.x, button.transform.position.y) + " " + Game1LaserQuestTests.Cell(5, 0));
			}
		}
		Runner.Command("frames 2");
		return Game1LaserQuestTests.Piece(tLQObj.eObjType.Prism);
	}

	void ClickSave()
	{
		// The first tButton under m_editButtons is taken to be Save.
		Vector3 save = tEditorMenuScreen.Get().m_editButtons.GetComponentsInChildren<tButton>()[0].transform.position;
		// Menu buttons are in the 2D camera's space, so the click is projected through m_2DCamera,
		// not the game camera.
		Runner.Command("click " + Game1LaserQuestTests.At(tGlobals.Get().m_2DCamera, save.x, save.y));
	}

	[Fact]
	public void LaserQuestSavesAPlacedObjectThatLoadsBackInPlace()
	{
		BootAndPlacePrism();
		ClickSave();
		string saved = File.ReadAllText(SavedFile);
		// Laser Quest lines read "Obj,type,x,y,rotation" and end in "\r\n".
		Assert.Contains("Obj,Prism,5,0,0\r\n", saved);
		Assert.Contains("Obj,Laser,0,1,2\r\n", saved);

		Runner.Boot("Game1LaserQuest", m_prefs, 0, true);		// the next boot loads the saved level
		Runner.Command("frames 60");
		tLQObj prism = Game1LaserQuestTests.Piece(tLQObj.eObjType.Prism);
		// m_onTarget holds the cell the piece sits on. The checks require both the right cell and
		// the piece drawn at that cell's position.
		tLQObj cell = prism.m_onTarget.GetComponent<tLQObj>();
		Assert.Equal(5, cell.GetGridX());
		Assert.Equal(0, cell.GetGridY());
		Assert.Equal(cell.transform.position, prism.transform.position);
	}

	// No mouse action leaves an object off the grid (a drop there deletes it), so the test takes it off by hand
	[Fact]
	public void LaserQuestRefusesToSaveAnObjectOffTheGrid()
	{
		tLQObj prism = BootAndPlacePrism();
		prism.SetToOrigin();
		// 200 units to the right is far outside the 7 x 5 grid.
		prism.transform.position += new Vector3(200, 0, 0);
		ClickSave();
		Assert.Contains("text MessageTitle: ERROR!", m_output.ToString());
		Assert.Contains("text MessageText: Object not on the grid", m_output.ToString());
		Assert.DoesNotContain("Prism", File.ReadAllText(SavedFile));		// the shipped level as it was
	}

	// Level 2's own mirror dragged from (3,1) to (1,3) and tapped to turn, the laser tapped: the next boot has them so
	[Fact]
	public void LaserQuestMovesAndTurnsTheLevelsOwnPieces()
	{
		Host.Output = m_output;
		Runner.Boot("Game1LaserQuest", m_prefs, 1, true);
		Runner.Command("frames 60");
		Runner.Command("drag " + Game1LaserQuestTests.Cell(3, 1) + " " + Game1LaserQuestTests.Cell(1, 3));
		Runner.Command("click " + Game1LaserQuestTests.Cell(1, 3));
		Runner.Command("click " + Game1LaserQuestTests.Cell(0, 2));
		Runner.Command("frames 2");
		ClickSave();
		string saved = File.ReadAllText(m_resources.Level("laser", 2));
		Assert.Contains("Obj,Mirror,1,3,4\r\n", saved);
		Assert.Contains("Obj,Laser,0,2,1\r\n", saved);
		// Still 7 lines: the moved mirror replaces its own line instead of adding one.
		Assert.Equal(7, saved.Split("\r\n", StringSplitOptions.RemoveEmptyEntries).Length);

		Runner.Boot("Game1LaserQuest", m_prefs, 1, true);
		Runner.Command("frames 60");
		tLQObj mirror = Game1LaserQuestTests.Piece(tLQObj.eObjType.Mirror);
		Assert.Equal(1, mirror.m_onTarget.GetComponent<tLQObj>().GetGridX());
		Assert.Equal(3, mirror.m_onTarget.GetComponent<tLQObj>().GetGridY());
		Assert.Equal(4, mirror.GetRotation());
	}

	// Level 1's piece dragged twice, then saved with the rest: Lock Out's red plug (cell (x, y) at (320 + 80 x, 480 - 80 y)), Chemical Reaction's
	// wall at (1,3) (cell at (240 + 80 x, 520 - 80 y)), a terminal from Down To The Wire's palette (cell at (280 + 100 x, 520 - 100 y))
	[Theory]
	[InlineData("Game2LockOut", "lock", "320 400 480 320", "480 320 560 480", "Obj,Plug,0,3,0\r\n", 6)]
	[InlineData("Game6ChemicalReaction", "chemical", "320 280 560 360", "560 360 640 440", "Obj,Wall,0,5,1\r\n", 14)]
	[InlineData("Game3DownToTheWire", "wire", "849 320 380 320", "380 320 580 420", "Terminal,0,3,1\r\n", 5)]
	public void APieceMovedTwiceIsSavedWhereItEnds(string scene, string type, string first, string second, string line, int lines)
	{
		Host.Output = m_output;
		Runner.Boot(scene, m_prefs, 0, true);
		Runner.Command("frames 60");
		Runner.Command("drag " + first);
		// The second drag starts where the first one ended. For Lock Out, 560 480 gives ((560 -
		// 320) / 80, (480 - 480) / 80), which is cell (3,0), saved as "Obj,Plug,0,3,0".
		Runner.Command("drag " + second);
		Runner.Command("frames 2");
		ClickSave();
		string saved = File.ReadAllText(m_resources.Level(type, 1));
		Assert.Contains(line, saved);
		Assert.Equal(lines, saved.Split("\r\n", StringSplitOptions.RemoveEmptyEntries).Length);		// no piece lost or left behind
	}

	// Chemical Reaction's cell (x, y) is at (240 + 80 x, 520 - 80 y); the palette at x 880, a wall then red, green, blue, yellow tiles
	[Fact]
	public void ChemicalReactionPlacesATileOfAnyColourAndGrabsItAgain()
	{
		Host.Output = m_output;
		Runner.Boot("Game6ChemicalReaction", m_prefs, 0, true);
		Runner.Command("frames 60");
		Runner.Command("drag 400 280 480 280");		// the level's red tile from (2,3) to (3,3)
		Runner.Command("drag 880 320 320 440");		// a green tile onto (1,1), seen there
		Runner.Command("frames 2");
		// Look reports screen positions, and cell (1,1) is at 240 + 80 = 320, 520 - 80 = 440.
		Assert.Contains("  Target @ 320,440", Host.Look());
		Runner.Command("drag 320 440 480 440");		// and grabbed again, to (3,1)
		Runner.Command("frames 2");
		Assert.Contains("  Target @ 480,440", Host.Look());
		ClickSave();
		string saved = File.ReadAllText(m_resources.Level("chemical", 1));
		Assert.Contains("Obj,Tile,0,3,3\r\n", saved);
		Assert.Contains("Obj,Tile,1,3,1\r\n", saved);
		// One line more than the 14 that the theory's Chemical Reaction case saves after moves
		// alone, for the added tile.
		Assert.Equal(15, saved.Split("\r\n", StringSplitOptions.RemoveEmptyEntries).Length);
	}
}
