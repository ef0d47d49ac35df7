using System.IO;
using UnityEngine;
using Xunit;

// The level editor, run through Laser Quest: the palette along the bottom, Save in the EditorMenu scene
public class EditorTests
{
	StringWriter m_output = new StringWriter();
	string m_prefs = Path.Combine(Path.GetTempPath(), "ed" + Path.GetRandomFileName());

	string SavedFile { get { return Path.Combine(m_prefs, "edited", "LevelData", "laser", "laser01.txt"); } }

	// Boots Laser Quest's first level for editing and drops the palette's prism on cell (5,0)
	tLQObj BootAndPlacePrism()
	{
		Host.Output = m_output;
		Runner.Boot("Game1LaserQuest", m_prefs, 0, true);
		Runner.Command("frames 60");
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
		Vector3 save = tEditorMenuScreen.Get().m_editButtons.GetComponentsInChildren<tButton>()[0].transform.position;
		Runner.Command("click " + Game1LaserQuestTests.At(tGlobals.Get().m_2DCamera, save.x, save.y));
	}

	[Fact]
	public void LaserQuestSavesAPlacedObjectThatLoadsBackInPlace()
	{
		BootAndPlacePrism();
		ClickSave();
		string saved = File.ReadAllText(SavedFile);
		Assert.Contains("Obj,Prism,5,0,0\r\n", saved);
		Assert.Contains("Obj,Laser,0,1,2\r\n", saved);

		Runner.Boot("Game1LaserQuest", m_prefs, 0, true);
		Runner.Command("frames 60");
		tLQGameManager.Get().SetupLevel(saved);
		tLQGameManager.Get().Play();
		Runner.Command("frames 60");
		tLQObj prism = Game1LaserQuestTests.Piece(tLQObj.eObjType.Prism);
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
		prism.transform.position += new Vector3(200, 0, 0);
		ClickSave();
		Assert.Contains("text MessageTitle: ERROR!", m_output.ToString());
		Assert.Contains("text MessageText: Object not on the grid", m_output.ToString());
		Assert.False(File.Exists(SavedFile));
	}
}
