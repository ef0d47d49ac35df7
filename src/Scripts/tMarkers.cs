using UnityEngine;

public class tMarkers : MonoBehaviour 
{
	public GameObject[] m_buttPos = new GameObject[6];
	public GameObject[] m_markers = new GameObject[6];

	public GameObject GetButtPos(tGameData.eGameType puzzleType)
	{
		return m_buttPos[(int)puzzleType];
	}
	
	public GameObject GetMarker(tGameData.eGameType puzzleType)
	{
		return m_markers[(int)puzzleType];
	}
}
