/*
 * Builds the common scene, then a minimal level-select list by hand, and checks which Lift Shaft
 * laser levels open. The first level of a type starts open. The second stays locked until the
 * first has a best time, and the list shows it open only once the type is selected again.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class UnlockTests
{
	static tLevelButton[] Listed(tLevelSelectControl control)
	{
		return control.m_scrollList.m_scrollObject.GetComponentsInChildren<tLevelButton>();
	}

	[Fact]
	public void FirstOfTypeOpensAndTheNextOnceItsPredecessorIsSolved()
	{
		Host.Reset();
		// A fresh preferences folder, so no best times are saved yet.
		Host.PrefsFolder = Path.Combine(Path.GetTempPath(), "unlock-" + Guid.NewGuid());
		Host.Build(Common.Build);
		tLevelSelectControl control = null;
		Host.Build(() =>
		{
			// The button prefab gets a collider, a text, a time text and a lock object, the fields
			// the assertions below read.
			GameObject prefab = Make.Prefab("LevelButton");
			prefab.AddComponent<BoxCollider>().size = new Vector3(100, 40, 1);
			prefab.AddComponent<tButton>().m_textMesh = Make.Text("Text", prefab, 0, 0, "").GetComponent<tWideText>();
			tLevelButton levelButton = prefab.AddComponent<tLevelButton>();
			levelButton.m_timeText = Make.Text("Time", prefab, 0, -10, "").GetComponent<tWideText>();
			levelButton.m_lock = Make.Obj("Lock", prefab, 0, 0);

			control = Make.Obj("LevelSelect", null, 300, 0).AddComponent<tLevelSelectControl>();
			control.m_levelButtonPrefab = prefab;
			control.m_scrollList = Make.Obj("List", control.gameObject, 0, 0).AddComponent<tScrollList>();
			control.m_scrollList.m_listItems = new BoxCollider[0];
			control.m_scrollList.m_scrollObject = Make.Obj("Items", control.m_scrollList.gameObject, 0, 0);
			// The list's top and bottom limits, 200 above and 200 below the control.
			control.m_scrollList.m_topLimitObject = Make.Obj("Top", control.gameObject, 0, 200);
			control.m_scrollList.m_bottomLimitObject = Make.Obj("Bottom", control.gameObject, 0, -200);
		});
		Host.Frames(5);
		Assert.True(tCommonControl.Get().CommonSceneReady());

		// As tLevelTypeSelection.SetupChapter does: Lift Shaft holds laser levels 1 and 2
		tGameData.eChapter chapter = tGameData.eChapter.LiftShaft;
		tGameData.eGameType laser = tGameData.eGameType.LaserQuest;
		tPlayer.Get().SetCurrentChapter(chapter);
		control.SetSelectedPuzzleType(laser);
		tPuzzleID first = tGameData.Get().GetPuzzleID(chapter, laser, 0);
		tPuzzleID second = tGameData.Get().GetPuzzleID(chapter, laser, 1);
		Assert.True(tPlayer.Get().PuzzleUnlocked(first));
		Assert.False(tPlayer.Get().PuzzleUnlocked(second));
		Assert.Equal(laser, tGlobals.Get().m_hubSelectedType[(int)chapter]);
		tLevelButton[] buttons = Listed(control);
		Assert.Equal(2, buttons.Length);
		Assert.Equal("LevelButton", buttons[0].name);
		// The button holds the very ID object that tGameData handed out, not an equal copy.
		Assert.Same(second, buttons[1].GetPuzzleID());
		Assert.False(buttons[0].m_lock.active);
		Assert.True(buttons[1].m_lock.active);

		// Solving the first opens the second when the list shows the type again
		tPlayer.Get().SetBestTime(first, 75.0f);
		// The list is rebuilt for the same type, and a frame is run before it is read again.
		control.SwitchSelectedPuzzleType(laser);
		Host.Frame();
		Assert.True(tPlayer.Get().PuzzleUnlocked(second));
		buttons = Listed(control);
		Assert.Equal(2, buttons.Length);
		// 75 seconds shown as minutes and seconds: 1:15.
		Assert.Equal("1:15", buttons[0].m_timeText.GetComponent<TextMesh>().text);
		Assert.False(buttons[1].m_lock.active);
	}
}
