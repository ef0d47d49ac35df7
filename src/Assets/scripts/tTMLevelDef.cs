/*
 * Inspector data for a level: its game type and the discs shown.
 */
using UnityEngine;

public class tTMLevelDef : MonoBehaviour {

	public enum eLevelType
	{
		None,
		TouchAll,
		Sequence,
		CoverTheHoles,
		Sliders,
		Max
	};

	public eLevelType m_levelType;
	public tTMDisc[] m_discList; //discs to display
}
