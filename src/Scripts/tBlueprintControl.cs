/*
 * Scales a singleton blueprint panel open and shut. Open and Close only set a target state. Update
 * walks tState from Init to Closed, then through Opening or Closing to Open or Closed, growing or
 * shrinking the transform as it goes.
 */
using UnityEngine;

public class tBlueprintControl : MonoBehaviour 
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
	
	public tWideText m_percentText;
	
	static tBlueprintControl s_instance = null;
	
	public static tBlueprintControl Get()
	{
		return s_instance;
	}
	
	void Awake()
	{
		s_instance = this;
	}
	
	public void Open()
	{
		// How much of the chapter is left before the next unlocks.
		float left = Mathf.Max(0.0f, tGameData.Get().GetFractionLeftToUnlock(tPlayer.Get().GetCurrentChapter()));
		// For example, a fraction of 0.256 shows "26%". A negative fraction is clamped to "0%".
		m_percentText.SetString(Mathf.RoundToInt(left * 100.0f) + "%");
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
				// For Opening the value eases from 0 to 1, and for Closing from 1 to 0. Once half
				// a second has passed, OpenAmount moves the state to Open or Closed, giving a
				// scale of exactly 1 or 0 on that frame.
				float value = tUtils.OpenAmount(m_state, (int)eState.Opening, (int)eState.Open, (int)eState.Closed);
				transform.localScale = new Vector3(value, value, value);
				break;
			}
			
			case eState.Closed:
				transform.localScale = Vector3.zero;
				// A target changed mid-move is only read here or in Open, so the panel finishes
				// its current move before it reverses.
				if (m_targetState == eState.Open)
				{
					m_state.SetMain((int)eState.Opening);
				}
				break;
	
			case eState.Open:
				transform.localScale = Vector3.one;
				if (m_targetState == eState.Closed)
				{
					m_state.SetMain((int)eState.Closing);
				}
				break;
		}
	}
}
