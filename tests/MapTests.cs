using System;
using System.IO;
using UnityEngine;
using Xunit;

// The chapter map, its hub and story, and the comic screen, booted as the example boots them
public class MapTests
{
	/// <summary>
	/// xUnit makes a new instance per test, so output never mixes across tests.
	/// </summary>
	StringWriter m_output = new StringWriter();

	void Start(string scene)
	{
		Host.Output = m_output;
		Assert.True(Runner.Boot(scene, Path.Combine(Path.GetTempPath(), "map-" + Guid.NewGuid())));
	}

	static void Run(params string[] commands)
	{
		foreach (string command in commands)
		{
			Runner.Command(command);
		}
	}

	// A tap anywhere shows the conversation's next line; the one after its last closes it
	static void Taps(int n)
	{
		for (int i = 0; i < n; i++)
		{
			Run("click 480 320", "frames 5");
		}
		Run("frames 60");
	}

	// tAnchor fits the level panel to the screen the map starts on, from its 3:4 reference
	[Fact]
	public void TheLevelPanelFitsAScreenTwiceAsWideAsHigh()
	{
		Start("MainMenu");
		Host.SetScreen(1280, 640);
		Application.LoadLevel("MapScreen1LiftShaft");
		Run("frames 60");
		tAnchor panel = Array.Find((tAnchor[])UnityEngine.Object.FindObjectsOfType(typeof(tAnchor)), a => a.name == "LevelPanel");
		// The screen is twice as wide as high, against the 0.75 of 3:4: 165 * 2 / 0.75 = 440.
		Assert.Equal(165 * 2.0f / 0.75f, panel.transform.localPosition.x, 2);
	}

	static void Solve(tGameData.eChapter chapter, int index)
	{
		// As tGameControl does on completion, then back to the map
		tPlayer.Get().SetBestTime(tGameData.Get().GetPuzzleID(chapter, index), 75.0f);
		tPlayer.Get().Save();
		tGlobals.Get().LoadMapScreen();
		Run("frames 40");
	}

	[Fact]
	public void HubPlaysTheFirstConversationListsTheFirstPuzzleOpenAndLoadsIt()
	{
		Start("MapScreen1LiftShaft");
		Run("frames 40");
		Assert.Contains("text Bubble1: hq: Agent? The lift has stopped", m_output.ToString());
		// A chapter button during the conversation only moves it on, as any tap does
		Run("click 330 35", "frames 5");
		Taps(1);
		Assert.Contains("text Bubble2: agent: I see wires", m_output.ToString());
		Assert.Equal(tGameData.eChapter.LiftShaft, tPlayer.Get().GetCurrentChapter());

		tLevelButton[] listed = tLevelSelectControl.Get().m_scrollList.m_scrollObject.GetComponentsInChildren<tLevelButton>();
		Assert.Equal(2, listed.Length);
		Assert.False(listed[0].m_lock.active);
		Assert.True(listed[1].m_lock.active);

		Run("click 810 430", "frames 30", "click 810 490", "frames 30");
		Assert.Equal(tGameData.eGameType.LaserQuest, tGlobals.Get().m_gameType);
		Assert.Equal(0, tGlobals.Get().m_levelNum);
		Assert.Contains("scene Game1LaserQuest", m_output.ToString());
	}

	[Fact]
	public void SolvedPuzzlesPostToFacebookThenUnlockTheNextChapterItsConversationAndComic()
	{
		Start("MapScreen1LiftShaft");
		Run("frames 40");
		Taps(2);

		Solve(tGameData.eChapter.LiftShaft, 0);
		Assert.Equal(tGameData.eGameStage.PostedFromLiftShaft, tPlayer.Get().GetGameStage());
		Assert.Contains("text MessageText: I got out of the lift shaft!", m_output.ToString());
		Run("click 380 240", "frames 30");
		int bytes = File.ReadAllBytes(Path.Combine(Host.ResourcesFolder, "facebook", "lift_shaft.png")).Length;
		Assert.Contains("facebook postImage: I got out of the lift shaft! (" + bytes + " bytes)", m_output.ToString());
		Assert.Equal(tGameData.eGameStage.DoneCommsAtLiftShaft, tPlayer.Get().GetGameStage());
		// One solved puzzle posts, but does not unlock the next chapter.
		Assert.False(tPlayer.Get().IsChapterUnlocked(tGameData.eChapter.LockedDoor));

		// levels.txt: the Lift Shaft requires three, when its mid-chapter conversation plays first
		Solve(tGameData.eChapter.LiftShaft, 1);
		Solve(tGameData.eChapter.LiftShaft, 2);
		Assert.Contains("text Bubble1: hq: Three circuits done, and the lift is moving again.", m_output.ToString());
		// The chapter's closing line waits until the mid-chapter conversation is tapped through.
		Assert.DoesNotContain("The lift is free.", m_output.ToString());
		Taps(1);
		Assert.True(tPlayer.Get().IsChapterUnlocked(tGameData.eChapter.LockedDoor));
		Assert.Contains("text Bubble1: hq: The lift is free.", m_output.ToString());
		Taps(2);
		Assert.Contains("scene ComicScene", m_output.ToString());
		Assert.Equal(tGameData.eChapter.LockedDoor, tPlayer.Get().GetCurrentChapter());
		// The Locked Door comic is number 1.
		Assert.Equal(1, tComicScreen.Get().m_comicNum);
	}

	[Fact]
	public void ComicPlaysItsPanelsAndContinueLoadsTheMap()
	{
		Start("ComicScene");
		Run("frames 240");
		Assert.Contains("text Comic0Bubble3: Only one agent", m_output.ToString());

		// The intro's sequel, then the map
		Run("click 860 60", "frames 260");
		// Continue from the first comic goes on to comic 7 rather than to the map.
		Assert.Equal(7, tComicScreen.Get().m_comicNum);
		Assert.Contains("text Comic7Bubble3: Time to get to work.", m_output.ToString());
		Run("click 860 60", "frames 40");
		Assert.Contains("scene MapScreen1LiftShaft", m_output.ToString());
	}

	[Fact]
	public void CheatGameStageFakesTheTimesAndUnlocksThatStageImplies()
	{
		Start("MainMenu");
		tGameData.Get().CheatGameStage(tGameData.eGameStage.GoToLockedDoor);

		// The stage before, so the map plays the step itself
		Assert.Equal(tGameData.eGameStage.LiftShaftPlayedEndComms, tPlayer.Get().GetGameStage());
		Assert.Equal(tGameData.eChapter.LockedDoor, tPlayer.Get().GetCurrentChapter());
		Assert.True(tPlayer.Get().IsChapterUnlocked(tGameData.eChapter.LockedDoor));
		Assert.False(tPlayer.Get().IsChapterUnlocked(tGameData.eChapter.VentShaft));
		for (int i = 0; i < 4; i++)
		{
			// -1 marks a puzzle with no time, so only the first three count as solved.
			Assert.Equal(i < 3 ? 120.0f : -1.0f, tPlayer.Get().GetBestTime(tGameData.Get().GetPuzzleID(tGameData.eChapter.LiftShaft, i)));
		}
		Assert.Equal(-1.0f, tPlayer.Get().GetBestTime(tGameData.Get().GetPuzzleID(tGameData.eChapter.LockedDoor, 0)));

		// Every stage's fake times index puzzles that levels.txt gives its chapters
		foreach (tGameData.eGameStage stage in Enum.GetValues(typeof(tGameData.eGameStage)))
		{
			tGameData.Get().CheatGameStage(stage);
		}
		// Enum.GetValues lists stages in value order, so the last stage applied leaves Bomb
		// unlocked.
		Assert.True(tPlayer.Get().IsChapterUnlocked(tGameData.eChapter.Bomb));
	}
}
