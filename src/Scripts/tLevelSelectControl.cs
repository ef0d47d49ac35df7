/*
 * Slides the level list between an open position and one offset below it, and rebuilds the list
 * for a puzzle type. Open and Close only set a target. Update then moves through Closing, Closed,
 * Opening and Open, easing over half a second through tUtils.OpenAmount. A type switch asked for
 * while open first closes the panel and is applied once Closed; the panel then reopens if the
 * target is still Open.
 */
using UnityEngine;

public class tLevelSelectControl : MonoBehaviour 
{
	enum eState
	{
		Init,
		Closing,
		Closed,
		Opening,
		Open
	}
	
	tState m_state = new tState();
	eState m_targetState = eState.Closed;
	tGameData.eGameType m_selectedType = tGameData.eGameType.None;
	/// <summary>
	/// A type waiting to be applied, or None. A pending type makes the open panel close first.
	/// </summary>
	tGameData.eGameType m_nextType = tGameData.eGameType.None;
	tGameData.eChapter m_chapter;
	Vector3 m_openPos;
	
	public Color[] m_levelButtonColours = new Color[(int)tGameData.eGameType.Max];
	public GameObject[] m_lineEndObj;
	public tScrollList m_scrollList;
	public GameObject m_levelButtonPrefab;
	public int m_maxScreenItems = 5;
	public Vector3 m_closedOffset = new Vector3(0.0f, -640.0f, 0.0f);
	
	static tLevelSelectControl s_instance = null;
	
	public static tLevelSelectControl Get()
	{
		return s_instance;
	}
	
	void Awake()
	{
		s_instance = this;
		// The position set in the scene is taken as the open position, and the closed position is
		// this plus m_closedOffset.
		m_openPos = transform.localPosition;
	}
	
	public void Open()
	{
		m_targetState = eState.Open;
	}
	
	public void Close()
	{
		m_targetState = eState.Closed;
	}
	
	public bool IsClosed()
	{
		return (m_state.GetMain() == (int)eState.Closed);
	}
	
	public tGameData.eGameType GetSelectedPuzzleType()
	{
		return m_selectedType;
	}
	
	public void SwitchSelectedPuzzleType(tGameData.eGameType type)
	{
		m_nextType = type;
	}
	
	public void SetSelectedPuzzleType(tGameData.eGameType type)
	{
		m_selectedType = type;
		m_nextType = tGameData.eGameType.None;
		m_chapter = tPlayer.Get().GetCurrentChapter();
		tGlobals.Get().m_hubSelectedType[(int)m_chapter] = type;
		
		// First of the type is open, then each whose predecessor is solved.
		tPlayer.Get().PuzzleUnlocked(tGameData.Get().GetFirstPuzzleOfType(m_chapter, type), true);
		int numPuzzles = tGameData.Get().GetNumPuzzlesOfTypeInChapter(m_chapter, type);
		// With three puzzles, PuzzleUnlocked is called with true for puzzle 2 when puzzle 1 has a
		// best time of 0 or more, and for puzzle 3 when puzzle 2 has one.
		for (int i = 1; i < numPuzzles; i++)
		{
			if (tPlayer.Get().GetBestTime(tGameData.Get().GetPuzzleID(m_chapter, type, i - 1)) >= 0)
			{
				tPlayer.Get().PuzzleUnlocked(tGameData.Get().GetPuzzleID(m_chapter, type, i), true);
			}
		}
		
		// The scroll list builds and destroys the level buttons through these callbacks, each one
		// set up from its index.
		m_scrollList.Init(numPuzzles, m_maxScreenItems, CreateLevelButton, null, DestroyLevelButton, false);
	}
	
	GameObject CreateLevelButton(int index)
	{
		GameObject button = (GameObject)Instantiate(m_levelButtonPrefab);
		button.name = "LevelButton";
		button.GetComponent<tLevelButton>().SetUp(tGameData.Get().GetPuzzleID(m_chapter, m_selectedType, index));
		return button;
	}
	
	void DestroyLevelButton(GameObject button)
	{
		Destroy(button);
	}
	
	void Update() 
	{
		m_state.Update();
		
		switch ((eState)m_state.GetMain())
		{
			case eState.Init:
				m_state.SetMain((int)eState.Closed);
				break;
			
			case eState.Closing:
			case eState.Opening:
			{
				float value = tUtils.OpenAmount(m_state, (int)eState.Opening, (int)eState.Open, (int)eState.Closed);
				// A value of 1 is fully open; at 0.25 the panel sits three quarters of
				// m_closedOffset away from the open position.
				transform.localPosition = m_openPos + m_closedOffset * (1.0f - value);
				break;
			}
			
			case eState.Closed:
				transform.localPosition = m_openPos + m_closedOffset;
				if (m_nextType != tGameData.eGameType.None)
				{
					SetSelectedPuzzleType(m_nextType);
				}
				if (m_targetState == eState.Open)
				{
					m_state.SetMain((int)eState.Opening);
				}
				break;
	
			case eState.Open:
				if (m_state.GetSub() == 0)
				{
					transform.localPosition = m_openPos;
					// Runs once per arrival in Open, since the sub-step is 0 only on the first
					// frame there.
					tMapScreenCommon.Get().ShowMapLines(true);
					m_state.IncSub();
				}
				if (m_targetState == eState.Closed || m_nextType != tGameData.eGameType.None)
				{
					m_state.SetMain((int)eState.Closing);
				}
				break;
		}
	}
}
