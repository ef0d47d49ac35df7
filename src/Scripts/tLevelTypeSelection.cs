/*
 * Animates a popup panel by scaling it between zero and full size, using a state machine polled
 * every frame. Open and Close only record a target state, and Update moves toward it through
 * Opening or Closing tweens. Awake registers the static instance and deactivates the object, so
 * Open must reactivate it before anything runs. SetupChapter hides every type button, then places,
 * shows and sets up one button per puzzle in the current chapter at its map marker, and selects
 * the remembered or first type.
 */
using UnityEngine;

public class tLevelTypeSelection : MonoBehaviour 
{	
	enum eState
	{
		Init,
		Closing,
		Closed,
		Opening,
		Open,
		Max
	}
	
	/// <summary>
	/// Holds the main state as an int, plus a sub-step and the elapsed time that the tweens read.
	/// </summary>
	tState m_state = new tState();
	/// <summary>
	/// Max means nothing has been requested yet, so Update stays in Closed or Open until Open or
	/// Close is called.
	/// </summary>
	eState m_targetState = eState.Max;
	
	public tTypeButton[] m_buttons;
	
	/// <summary>
	/// Set in Awake, so Get returns null until an instance has woken.
	/// </summary>
	static tLevelTypeSelection s_instance = null;
	
	public void Open()
	{
		m_targetState = eState.Open;
		// Awake deactivated the object, and Update cannot run until this reactivates it.
		gameObject.SetActiveRecursively(true);
	}
	
	public void Close()
	{
		// The object stays active and the Closing tween shrinks it to zero scale.
		m_targetState = eState.Closed;	
	}
	
	public bool IsOpen()
	{
		return (m_state.GetMain() == (int)eState.Open);
	}
	
	public bool IsClosed()
	{
		return (m_state.GetMain() == (int)eState.Closed);
	}
	
	public static tLevelTypeSelection Get()
	{
		return s_instance;
	}
	
	void Awake()
	{
		s_instance = this;
		gameObject.SetActiveRecursively(false);
	}
	
	// Use this for initialization
	void Start() 
	{
		
	}
	
	// Update is called once per frame
	void Update() 
	{
		m_state.Update();
		
		switch ((eState)m_state.GetMain())
		{
			case eState.Init:
				// The panel starts invisible and goes straight to Closed without a tween.
				transform.localScale = Vector3.zero;
				m_state.SetMain((int)eState.Closed);
				break;
			
			case eState.Closing:
			{
				float value = tUtils.Tween(m_state.GetTime(), 1.0f);
				// A negative Tween result marks the end of the animation. Value is forced to 1 so
				// the scale finishes at exactly 0.
				if (value < 0)
				{
					value = 1.0f;
					m_state.SetMain((int)eState.Closed);
				}
				transform.localScale = new Vector3(1.0f - value, 1.0f - value, 1.0f - value);
				break;
			}
			
			case eState.Closed:
				// Sub-step 0 snaps the scale once and advances; sub-step 1 waits for an Open
				// request.
				switch (m_state.GetSub())
				{
					case 0:
						transform.localScale = Vector3.zero;
						m_state.IncSub();
						break;
					
					case 1:
						if (m_targetState == eState.Open)
						{
							m_state.SetMain((int)eState.Opening);
						}
						break;
				}
				break;
			
			case eState.Opening:
			{
				float value = tUtils.Tween(m_state.GetTime(), 1.0f);
				if (value < 0)
				{
					value = 1.0f;
					m_state.SetMain((int)eState.Open);
				}
				// Scale grows from 0 to 1 as the tween advances.
				transform.localScale = new Vector3(value, value, value);
				break;
			}
	
			case eState.Open:
				switch (m_state.GetSub())
				{
					case 0:
						transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
						m_state.IncSub();
						break;
					
					case 1:
						if (m_targetState == eState.Closed)
						{
							m_state.SetMain((int)eState.Closing);
						}
						break;
				}
				break;
		}
	}
	
	public void SetupChapter()
	{
		transform.localScale = Vector3.zero;

		// Every button is hidden, moved off to x=1000 and renamed before the chapter's own buttons
		// are shown.
		for (int i = 0; i < m_buttons.Length; i++)
		{
			tUtils.SetVisibleRecursively(m_buttons[i].gameObject, false);
			m_buttons[i].transform.localPosition = new Vector3(1000.0f, 0.0f, 0.0f);
			m_buttons[i].name = "PuzzleTypeButton";	
		}
		
		tGameData.eChapter chapter = tPlayer.Get().GetCurrentChapter();
		
		int numPuzzles = tGameData.Get().GetNumPuzzlesInChapter(chapter);
		
		tGameData.eGameType firstType = tGameData.eGameType.Max;
		
		for (int i = 0; i < numPuzzles; i++)
		{
			tPuzzleID puzzleID = tGameData.Get().GetPuzzleID(chapter, i);
			
			// Move button.
			Vector3 markerPos = tMapScreen.Get().m_markers.GetButtPos(puzzleID.m_gameType).transform.localPosition;
			m_buttons[(int)puzzleID.m_gameType].transform.localPosition = markerPos;
			
			// Show button.
			tUtils.SetVisibleRecursively(m_buttons[(int)puzzleID.m_gameType].gameObject, true);
			
			// Set up button.
			m_buttons[(int)puzzleID.m_gameType].SetUp(chapter);
			
			// If the chapter has no puzzles, firstType stays Max.
			if (i == 0)
			{
				firstType = puzzleID.m_gameType;
			}
		}
		
		tGameData.eGameType selectedType = tGlobals.Get().m_hubSelectedType[(int)chapter];
		
		// The per-chapter remembered choice is used; None falls back to the chapter's first puzzle
		// type.
		if (selectedType == tGameData.eGameType.None)
		{
			selectedType = firstType;
		}
		
		// m_buttons must have at least eGameType.Max entries, one per game type index.
		for (int i = 0; i < (int)tGameData.eGameType.Max; i++)
		{
			m_buttons[i].SetSelected(i == (int)selectedType);
		}
		
		tLevelSelectControl.Get().SetSelectedPuzzleType(selectedType);
		
		tMapScreenCommon.Get().ShowMapLines(false);
	}
	
	void OnPuzzleTypeButtonClicked(tButton button)
	{
		// The button ID is cast directly to a game type, and clicking the already selected type
		// does nothing.
		tGameData.eGameType newType = (tGameData.eGameType)button.m_ID;
		
		if (newType != tLevelSelectControl.Get().GetSelectedPuzzleType())
		{
			// Switch selected.
			for (int i = 0; i < (int)tGameData.eGameType.Max; i++)
			{
				m_buttons[i].SetSelected(i == (int)newType);
			}
			
			tLevelSelectControl.Get().SwitchSelectedPuzzleType(newType);
			
			tMapScreenCommon.Get().ShowMapLines(false);
			tMapScreenCommon.Get().ShowHelper(1, false);
		}
	}
}
