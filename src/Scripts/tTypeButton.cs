/*
 * Runs a puzzle-type button that scales itself each frame through a four-state cycle. SetSelected
 * only records the request. Update then moves Deselected to Selecting to Selected, or back,
 * tweening the scale between 0.8 and 1.2. SetUp writes the solved/total label and tints the
 * backdrop with the level-select colour for this type.
 */
using UnityEngine;

public class tTypeButton : MonoBehaviour 
{
	enum eState
	{
		Deselected,
		Selecting,
		Selected,
		Deselecting
	}
	
	tState m_state = new tState();
	public TextMesh m_percentMesh;
	public tGameData.eGameType m_gameType;
	public Renderer m_backdrop;
	
	bool m_bSelected = false;
	
	public tGameData.eGameType GetGameType()
	{
		return m_gameType;
	}

	// Update is called once per frame
	void Update() 
	{
		float v;
		float scale = 1.0f;
		float mag = 0.2f;
	
		m_state.Update();
		
		switch ((eState)m_state.GetMain())
		{
			case eState.Deselected:
				scale = 1.0f - mag;
				// Selecting and Deselecting never read m_bSelected, so a change made mid-tween is
				// acted on only once the tween ends.
				if (m_bSelected)
				{
					m_state.SetMain((int)eState.Selecting);
				}
				break;
			
			case eState.Selecting:
				// A negative tween value marks the end; v is then forced to 1 so the last frame
				// lands on the end scale. For example, v = 0.5 gives 0.8 + 0.5 × 0.4 = 1.0.
				v = tUtils.Tween(m_state.GetTime(), 0.5f);
				if (v < 0)
				{
					v = 1.0f;
					m_state.SetMain((int)eState.Selected);
				}
				scale = (1.0f - mag) + (v * (mag * 2.0f));
				break;

			case eState.Selected:
				scale = 1.0f + mag;
				if (!m_bSelected)
				{
					m_state.SetMain((int)eState.Deselecting);
				}
				break;
			
			case eState.Deselecting:
				v = tUtils.Tween(m_state.GetTime(), 0.5f);
				if (v < 0)
				{
					v = 1.0f;
					m_state.SetMain((int)eState.Deselected);
				}
				scale = (1.0f + mag) - (v * (mag * 2.0f));
				break;
		}
		
		transform.localScale = new Vector3(scale, scale, 1.0f);
	}
	
	public void SetUp(tGameData.eChapter chapter)
	{
		// Work out number solved and total.
		int numType = tGameData.Get().GetNumPuzzlesOfTypeInChapter(chapter, m_gameType);
		int solvedType = 0;
		for (int i = 0; i < numType; i++)
		{
			tPuzzleID puzzleID = tGameData.Get().GetPuzzleID(chapter, m_gameType, i);
			float best = tPlayer.Get().GetBestTime(puzzleID);
			// A best time of zero or more counts as solved; 2 solved out of 5 shows "2/5".
			if (best >= 0)
			{
				solvedType++;
			}
		}
		
		m_percentMesh.text = solvedType.ToString()+"/"+numType.ToString();
		
        Color c = tLevelSelectControl.Get().m_levelButtonColours[(int)m_gameType];
		m_backdrop.material.SetColor("_Color", c);
	}
	
	public void SetSelected(bool bSelected)
	{
		m_bSelected = bSelected;
	}
}
