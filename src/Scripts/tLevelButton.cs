/*
 * Labels a level button with its one-based level number, the player's best time and a lock when
 * the puzzle is not unlocked. The time is blank when the best time is negative.
 */
using UnityEngine;

public class tLevelButton : MonoBehaviour 
{
	public tWideText m_timeText;
	public GameObject m_lock;
	
	tPuzzleID m_puzzleID;
	
	public tPuzzleID GetPuzzleID()
	{
		return m_puzzleID;
	}
	
	public void SetUp(tPuzzleID puzzleID)
	{
		m_puzzleID = puzzleID;
		GetComponent<tButton>().m_textMesh.SetString((puzzleID.m_levelNumber + 1).ToString());
		
		float best = tPlayer.Get().GetBestTime(puzzleID);
		m_timeText.SetString((best >= 0) ? tGameData.Get().GetTimeString(best) : string.Empty);
		
		m_lock.SetActiveRecursively(!tPlayer.Get().PuzzleUnlocked(puzzleID));
	}
}
