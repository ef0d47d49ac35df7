/*
 * Keeps the HUD's time text in step with the running game and shows the well done text for
 * m_wellDoneTime seconds. PlayWellDone enters the WellDone state, and Update hides the text and
 * returns to Idle once the state's time passes the limit, which is when WellDoneFinished turns
 * true. SetVisible shows or hides the whole HUD but always hides the well done text and resets to
 * Idle.
 */
using UnityEngine;

// In-game HUD: the puzzle's time, a pause button and the well done message
public class tGameHUDControl : MonoBehaviour
{
	private enum eState
	{
		Idle,
		WellDone
	}

	private static tGameHUDControl s_instance = null;

	public tWideText m_timeText;
	public tWideText m_wellDoneText;
	public float m_wellDoneTime = 2.0f;

	private tState m_state = new tState();

	public static tGameHUDControl Get()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
		SetVisible(false);
	}

	public void SetVisible(bool bVisible)
	{
		gameObject.SetActiveRecursively(bVisible);
		m_wellDoneText.gameObject.active = false;
		m_state.SetMain((int)eState.Idle);
	}

	public void PlayWellDone()
	{
		m_wellDoneText.gameObject.active = true;
		m_wellDoneText.SetString(tLocalization.Get().GetLocalizedString("well_done"));
		m_state.SetMain((int)eState.WellDone);
	}

	public bool WellDoneFinished()
	{
		return m_state.GetMain() != (int)eState.WellDone;
	}

	void Update()
	{
		m_state.Update();

		// While no tGameControl exists, the time text keeps whatever it last showed.
		if (tGameControl.Get() != null)
		{
			m_timeText.SetString(tGameData.Get().GetTimeString(tGameControl.Get().GetGameTime()));
		}

		switch ((eState)m_state.GetMain())
		{
			case eState.Idle:
				break;

			case eState.WellDone:
				if (m_state.GetTime() > m_wellDoneTime)
				{
					m_wellDoneText.gameObject.active = false;
					m_state.SetMain((int)eState.Idle);
				}
				break;
		}
	}

	void OnPauseClicked(tButton button)
	{
		tGameControl.Get().OnPauseClicked(button);
	}
}
