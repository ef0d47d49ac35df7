/*
 * Gives, per puzzle type, a button-position object and a map marker object, each indexed by the
 * type's enum value; both arrays are sized to eGameType.Max.
 */
using UnityEngine;

public class tMarkers : MonoBehaviour 
{
	public GameObject[] m_buttPos = new GameObject[(int)tGameData.eGameType.Max];
	public GameObject[] m_markers = new GameObject[(int)tGameData.eGameType.Max];

	public GameObject GetButtPos(tGameData.eGameType puzzleType)
	{
		return m_buttPos[(int)puzzleType];
	}
	
	public GameObject GetMarker(tGameData.eGameType puzzleType)
	{
		return m_markers[(int)puzzleType];
	}
}
