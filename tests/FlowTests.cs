/*
 * Plays Lock Out through Game2LockOutTests' helpers. Solving level 1 records a best time and
 * returns to the map, and a second boot on the same prefs keeps that time and skips the help. A
 * pause freezes the timer and the pieces. A pause during the help ends both on resume. tPlayer's
 * setters report whether anything changed.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The puzzle flow around a game (Lock Out) and the progress tPlayer keeps
public class FlowTests
{
	[Fact]
	public void CompletionIsRecordedAndKeptAcrossAFreshBoot()
	{
		string prefs = Game2LockOutTests.NewPrefs();
		StringWriter output = Game2LockOutTests.Boot(prefs);
		Game2LockOutTests.Start();
		Assert.Contains("text HelpPage1:", output.ToString());
		Game2LockOutTests.SolveLevel1();
		Runner.Command("frames 250");
		Assert.Contains("sound puzzle_complete", output.ToString());
		Assert.Contains(Environment.NewLine + "scene MapScreen1LiftShaft", output.ToString());
		float best = tPlayer.Get().GetBestTime(Game2LockOutTests.Level1());
		Assert.True(best > 0);

		// Booting again on the same prefs folder reads back what the first run stored.
		output = Game2LockOutTests.Boot(prefs);
		Game2LockOutTests.Start();
		Assert.Equal(best, tPlayer.Get().GetBestTime(Game2LockOutTests.Level1()));
		Assert.True(tPlayer.Get().PuzzleTypePlayed(tGameData.eGameType.LockOut));
		Assert.DoesNotContain("HelpPage1", output.ToString());
		Assert.True(tGameControl.Get().IsPlaying());
	}

	[Fact]
	public void PauseFreezesTheTimerAndThePiecesUntilResumed()
	{
		Game2LockOutTests.Boot(Game2LockOutTests.NewPrefs());
		Game2LockOutTests.Start();
		Runner.Command("frames 10");
		Game2LockOutTests.Click(Game2LockOutTests.At("Pause"));
		// The time is read after the pause click, so any later change could only come from frames
		// run while paused.
		float time = tGameControl.Get().GetGameTime();
		Vector2 plug = Game2LockOutTests.At("Plug", 1);
		Game2LockOutTests.Slide(plug, 1, 0);
		Runner.Command("frames 30");
		Assert.Equal(time, tGameControl.Get().GetGameTime());
		Assert.Equal(plug, Game2LockOutTests.At("Plug", 1));

		Game2LockOutTests.Click(Game2LockOutTests.At("Resume"));
		Runner.Command("frames 30");
		Assert.True(tGameControl.Get().GetGameTime() > time);
		// After the resume, the same slide moves the plug one cell.
		Game2LockOutTests.Slide(plug, 1, 0);
		Assert.NotEqual(plug, Game2LockOutTests.At("Plug", 1));
	}

	[Fact]
	public void PauseDuringTheHelpClosesTheHelpOnResume()
	{
		Game2LockOutTests.Boot(Game2LockOutTests.NewPrefs());
		Runner.Command("frames 105");
		// After 105 frames the help is showing, as Start in Game2LockOutTests expects.
		Assert.True(tGameControl.Get().m_helpTemplate.active);
		Game2LockOutTests.Click(Game2LockOutTests.At("Pause"));
		Game2LockOutTests.Click(Game2LockOutTests.At("Resume"));
		Assert.False(tGameControl.Get().m_helpTemplate.active);
		Assert.False(tGlobals.Get().GamePaused());
	}

	[Fact]
	public void BestTimeKeepsTheLowestAndAChapterUnlocksOnce()
	{
		Host.Reset();
		Host.PrefsFolder = Game2LockOutTests.NewPrefs();
		Host.Build(Common.Build);
		Host.Frame();
		tPlayer player = tPlayer.Get();
		tPuzzleID id = Game2LockOutTests.Level1();
		// SetBestTime returns true only when it stores a lower time: 20 is taken, 30 is refused,
		// and 10 is taken.
		Assert.True(player.SetBestTime(id, 20));
		Assert.False(player.SetBestTime(id, 30));
		Assert.True(player.SetBestTime(id, 10));
		Assert.Equal(10, player.GetBestTime(id));

		Assert.True(player.UnlockChapter(tGameData.eChapter.LockedDoor));
		// A second unlock of a chapter already unlocked returns false.
		Assert.False(player.UnlockChapter(tGameData.eChapter.LockedDoor));
		Assert.True(player.IsChapterUnlocked(tGameData.eChapter.LockedDoor));
	}
}
