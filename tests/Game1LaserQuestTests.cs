using System.IO;
using UnityEngine;
using Xunit;

// Laser Quest played with the mouse; the grid's cells are 1 unit apart round the origin, 7 x 5
public class Game1LaserQuestTests
{
	StringWriter m_output = new StringWriter();

	// Boots a level with fresh prefs and waits until the pieces are powered up
	void Boot(int level)
	{
		Host.Output = m_output;
		Runner.Boot("Game1LaserQuest", Path.Combine(Path.GetTempPath(), "lq" + Path.GetRandomFileName()), level);
		Runner.Command("frames 150");
		Runner.Command("click 860 60");	// the help opens the first time the type is played: Next closes it
	}

	// Screen pixel of a world point, seen through the game's camera
	public static string At(Camera camera, float x, float y)
	{
		Vector3 s = camera.WorldToScreenPoint(new Vector3(x, y, 0));
		return Mathf.RoundToInt(s.x) + " " + Mathf.RoundToInt(s.y);
	}
	/// <summary>
	/// Cell (col, row) is world point (col - 3, 2 - row); for example, Cell(4,1) is (1,1), and rows
	/// count downward.
	/// </summary>
	public static string Cell(int col, int row) { return At(tGameControl.Get().m_game3DCamera, col - 3, 2 - row); }
	/// <summary>
	/// The inventory slots form a column at x -5, starting at y 1.5 and going down one unit per
	/// slot.
	/// </summary>
	static string Slot(int i) { return At(tGameControl.Get().m_game3DCamera, -5, 1.5f - i); }

	public static tLQObj Piece(tLQObj.eObjType type)
	{
		foreach (tLQObj obj in (tLQObj[])Object.FindObjectsOfType(typeof(tLQObj)))
		{
			// Only objects named "Target" count. The first match is returned, or null when none is
			// found.
			if (obj.name == "Target" && obj.GetObjType() == type)
			{
				return obj;
			}
		}
		return null;
	}

	static float BestTime(int level)
	{
		tPuzzleID id = new tPuzzleID();
		id.m_gameType = tGameData.eGameType.LaserQuest;
		id.m_levelNumber = level;
		return tPlayer.Get().GetBestTime(id);
	}

	[Fact]
	public void LevelOneSolvedByAMirrorTurnedOnce()
	{
		Boot(0);
		Runner.Command("drag " + Slot(0) + " " + Cell(4, 1));
		Assert.DoesNotContain("sound LQConnection", m_output.ToString());	// facing the beam, it blocks it
		// One turn sets the mirror so it passes the beam on.
		Runner.Command("click " + Cell(4, 1));
		Runner.Command("frames 300");

		string output = m_output.ToString();
		// A stored time is 0 or more; after the failure below it stays negative.
		Assert.True(BestTime(0) >= 0);
		int wellDone = output.IndexOf("text WellDone: Well done!");
		// "Well done" must come before the switch to the map scene.
		Assert.True(wellDone >= 0 && wellDone < output.IndexOf("\nscene MapScreen1LiftShaft"));
	}

	[Fact]
	public void MirrorRefusedOnATakenCellAndTurnsOnlyOnTheGrid()
	{
		Boot(0);
		tLQObj mirror = Piece(tLQObj.eObjType.Mirror);
		Vector3 slot = mirror.transform.position;
		Runner.Command("drag " + Slot(0) + " " + Cell(2, 3));	// the wall's cell
		// A refused drop sends the mirror back to its slot.
		Assert.Equal(slot, mirror.transform.position);
		Runner.Command("click " + Slot(0));
		// A click on an inventory slot leaves the rotation at 0.
		Assert.Equal(0, mirror.GetRotation());
		Assert.DoesNotContain("sound LQRotate", m_output.ToString());
	}

	[Fact]
	public void LevelTwoNeedsBothBulbsLitBySplitterAndMirror()
	{
		Boot(1);
		Runner.Command("drag " + Slot(1) + " " + Cell(3, 1));
		for (int i = 0; i < 3; i++)
		{
			Runner.Command("click " + Cell(3, 1));
		}
		Runner.Command("drag " + Slot(0) + " " + Cell(3, 2));
		Runner.Command("click " + Cell(3, 2));
		Assert.DoesNotContain("sound LQConnection", m_output.ToString());	// a splitter passes the beam only side on
		Runner.Command("click " + Cell(3, 2));
		Runner.Command("frames 300");
		Assert.True(BestTime(1) >= 0);
	}

	[Fact]
	public void BeamOnTheBombFailsAndLeftRestartsTheLevel()
	{
		Boot(1);
		Runner.Command("drag " + Slot(0) + " " + Cell(3, 2));
		Runner.Command("click " + Cell(3, 2));
		Runner.Command("click " + Cell(3, 2));	// split: up onto the bomb, down onto one of the two bulbs
		Runner.Command("frames 50");
		// The bomb goes off after 50 frames but within 130.
		Assert.DoesNotContain("sound LQBombExplode", m_output.ToString());
		Runner.Command("frames 80");

		string output = m_output.ToString();
		Assert.Contains("sound LQBombExplode", output);
		Assert.Contains("text MessageTitle: Failed!", output);
		Assert.Contains("text MessageText: The bomb went off. Try again?", output);
		Assert.DoesNotContain("WellDone", output);

		Vector3 yes = tMessageBox.Get().m_yesButton.transform.position;	// the box's left button
		Runner.Command("click " + At(tGlobals.Get().m_2DCamera, yes.x, yes.y));
		Runner.Command("frames 60");
		Assert.False(tMessageBox.Get().gameObject.active);
		Assert.True(tLQGameManager.Get().InputAllowed());
		// The restart puts the splitter back in the first inventory slot.
		Assert.Equal(tLQInventory.Get().m_items[0].transform.position, Piece(tLQObj.eObjType.Splitter).transform.position);
		Assert.True(BestTime(1) < 0);
	}
}
