/*
 * Runtime debug overlay built with immediate-mode GUI: a button opens a panel that toggles an fps
 * readout and cycles the log filter. A tState drives the panel through Appear, MainMenu and
 * Disappear; Update animates the object's y position during the transitions while OnGUI draws
 * controls for the current state. The object survives scene loads, and nothing is drawn unless
 * m_bEnabled is set.
 */
using UnityEngine;

public class tDebugMenu : MonoBehaviour 
{
	private enum eState
	{
		Off,
		Appear,
		Disappear,
		MainMenu,
		Aspect
	}
	
	private bool	m_bEnabled;
	private bool	m_showFPS;
	private float 	m_fps = 30.0f;
	
	private	tState	m_state = new tState();

	void Awake () 
	{
		DontDestroyOnLoad(gameObject);
		m_bEnabled = false;
		tLog.Log(tLog.eType.Scene, "tDebugMenu Ready");
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_state.Update();
		
		float curfps = 1.0f/Time.deltaTime;
		// Smoothing keeps 90% of the old value: with m_fps at 30 and a 60 fps frame, m_fps becomes
		// (270+60)/10 = 33.
		m_fps = (m_fps*9 + curfps)/10;
		
		switch ( (eState)m_state.GetMain()) 
		{
			case eState.Off :
				break;

			case eState.Appear :
			{
				Vector3 pos = gameObject.transform.localPosition;
			
				// Each transition lasts a quarter of the state's time; past that, t is clamped to
				// 1 and the next state is entered.
				float t = m_state.GetTime()*4.0f;
				if ( t > 1.0f )
				{
					t = 1.0f;
					m_state.SetMain((int)eState.MainMenu);
				}
				pos.y = t*-2000;
				
				gameObject.transform.localPosition = pos;
				break;
			}

			case eState.Disappear :
			{
				Vector3 pos = gameObject.transform.localPosition;
			
				float t = m_state.GetTime()*4.0f;
				if ( t > 1.0f )
				{
					t = 1.0f;
					m_state.SetMain((int)eState.Off);
				}
				// Mirrors Appear, running y from -2000 back to 0.
				pos.y = -2000.0f*(1-t);
				
				gameObject.transform.localPosition = pos;
				break;
			}

			case eState.MainMenu :
				break;
			case eState.Aspect :
				break;
		}
	}
	
	void OnGUI()
	{
		if ( m_bEnabled )
		{
			if ( m_state.GetMain() == (int)eState.Off )
			{
				// While closed, only a narrow strip on the left holds the open button; other
				// states use a centred half-screen area.
				GUILayout.BeginArea(
					new Rect( 
						10, 
						(Screen.height/10),
						(Screen.width/6),
						(Screen.height/2)));
			}
			else
			{
				GUILayout.BeginArea(
					new Rect( 
						(Screen.width/4), 
						(Screen.height/8),
						(Screen.width/2),
						(Screen.height/2)));
			}
			switch ( (eState)m_state.GetMain() ) 
			{
				case eState.Off :
				{
					if ( GUILayout.Button("Debug Menu") )
					{
						m_state.SetMain((int)(eState.Appear));
					}
					break;
				}
				
				case eState.Appear :
				{
					break;
				}
				
				case eState.Disappear :
				{
					break;
				}

				case eState.MainMenu :
				{
					if ( GUILayout.Button("Show fps ("+(m_showFPS?"On":"Off")+")"))
					{
						m_showFPS = !m_showFPS;
					}
					if ( GUILayout.Button("Debug Log ("+(tLog.s_logTypes[(int)tLog.s_logType])+")"))
					{
						// Cycles through every log type up to and including Max before wrapping to
						// Default, so s_logTypes must hold a name for each.
						tLog.s_logType = (tLog.eType)((int)tLog.s_logType+1);
						if ( (int)tLog.s_logType > (int)tLog.eType.Max )
						{
							tLog.s_logType = tLog.eType.Default;
						}
					}
					if ( GUILayout.Button("Close"))
					{
						m_state.SetMain((int)eState.Disappear);
					}
					break;
				}

				case eState.Aspect :
				{
					break;
				}
			}
			
			
			if ( m_showFPS )
			{
				GUILayout.Label("fps: "+m_fps);
			}
			GUILayout.EndArea();
		}
	}
}
