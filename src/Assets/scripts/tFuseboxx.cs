using UnityEngine;

// Stands where the analytics and ads service was; that service is not in this project, so it only logs
public class tFuseboxx : MonoBehaviour
{
	private static tFuseboxx s_instance = null;

	public static tFuseboxx Get()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
	}

	public void SetLevelCompleted(tPuzzleID puzzleID)
	{
		tLog.Log(tLog.eType.Ads, "Level completed: " + tGameData.Get().GetGameTypeName(puzzleID.m_gameType) + " " + (puzzleID.m_levelNumber + 1));
	}
}
