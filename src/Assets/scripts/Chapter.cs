/*
 * Groups puzzles, each identified by game type and level number, into a chapter with a required
 * completion count. Completion is judged per puzzle from the player's stored best time.
 */
using UnityEngine;
using System.Collections.Generic;


//
//
// tPuzzleID
//
//

public class tPuzzleID
{
	public tGameData.eGameType 	m_gameType;
	public int					m_levelNumber;
}


//
//
// tChapter
//
//

public class tChapter
{
	/// <summary>
	/// Defaults to 1 until SetRequiredLevels overrides it.
	/// </summary>
	private int						m_requiredComplete = 1;
	private List<tPuzzleID> 		m_puzzleList = new List<tPuzzleID>();
	
	public void SetRequiredLevels(int reqd)
	{
		m_requiredComplete = reqd;
	}
	
	public int GetRequiredLevels()
	{
		return m_requiredComplete;
	}
	
	public void Init()
	{
	}
	
	public void AddPuzzle(tGameData.eGameType puzzleType, int puzzleIndex)
	{
		tPuzzleID id = new tPuzzleID();
		id.m_gameType 	 = puzzleType;
		id.m_levelNumber = puzzleIndex;
				
		m_puzzleList.Add(id);
	}
	
	public int GetNumPuzzles()
	{
		return m_puzzleList.Count;
	}
	
	/// <summary>
	/// A puzzle counts as completed when the player's best time is zero or more, so a negative time
	/// means unsolved.
	/// </summary>
	public int GetNumCompletedPuzzles()
	{
		int numCompleted = 0;
		
		int totalPuzzles = GetNumPuzzles();
		for ( int i = 0; i < totalPuzzles; i++ )
		{
			tPuzzleID pID = GetPuzzleID(i);
			
			// check its completed
			float bestTime = tPlayer.Get().GetBestTime(pID);
			if ( bestTime >= 0.0f )
			{
				numCompleted++;
			}						
		}
		return numCompleted;
	}
	
	public tPuzzleID GetPuzzleID(int index)
	{
		// The index must be from 0 to GetNumPuzzles() minus 1, or the list throws.
		return m_puzzleList[index];
	}
	

	/// <summary>
	/// Returns the puzzle of that type with the lowest level number, or null if none match.
	/// </summary>
	public tPuzzleID GetFirstPuzzleOfType(tGameData.eGameType puzzleType)
	{
		tPuzzleID bestPID = null;
		
		int totalPuzzles = GetNumPuzzles();
		for ( int i = 0; i < totalPuzzles; i++ )
		{
			tPuzzleID pID = GetPuzzleID(i);
			
			if ( pID.m_gameType == puzzleType )
			{
				// The strict less-than means that on tied level numbers the puzzle added first
				// wins.
				if ( bestPID == null || pID.m_levelNumber < bestPID.m_levelNumber )
				{
					bestPID = pID;
				}
			} 
		}
		return bestPID;
	}
}
