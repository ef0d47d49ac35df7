/*
	tGlobals Class v1.0, 5/14/2012
	A repository for global vars that need to be accessible by all tScripts
	(v2.0): Seems getting obsolete!! Most of its contents will probably move to their proper classes.
*/

using UnityEngine;

public class tGlobals : MonoBehaviour
{
	static tGlobals s_instance = null;

	// Scene tags list. This should roughly correspond to the order of the scenes under Tools/Build Settings
	// with (Login==0, Game==1, etc)
	public enum eScene
	{
		Login,
		Game,
		Loading,
	
		None,
	}

	// Singleton access.
	public static tGlobals Get()
	{
		return s_instance;
	}

	// Attach to this as many of the global objects as possible.
	public Camera m_2DCamera = null;
	public bool   m_cheatShots = false;
			
	[HideInInspector]
	public int m_levelNum = 0;
	
	// tLoginData and tHubData screens have a copy of these flags that were set in the Editor.
	// Only the tLoginData screen needs to really look at these, but copying doesn't hurt us.
	[HideInInspector]
	public bool m_bGetEditingFlagFromGlobals = false;
	[HideInInspector]
	public bool m_bEditing = false;

	// Device tilt values.
	[HideInInspector]
	public float m_tiltX = 0.0f;
	[HideInInspector]
	public float m_tiltY = 0.0f;
	float m_tiltBaseX = 0.0f;
	float m_tiltBaseY = 45.0f;
	float m_tiltRangeX = 25.0f;
	float m_tiltRangeY = 25.0f;
	float m_tiltLimitX1 = -0.4f;
	float m_tiltLimitX2 = 0.4f;
	float m_tiltLimitY1 = -0.7f;
	float m_tiltLimitY2 = 0.1f;
	bool m_tiltMousePressed = false;
	float m_tiltMouseX = 0.0f;
	float m_tiltMouseY = 0.0f;
	float m_tiltMouseOX = 0.0f;
	float m_tiltMouseOY = 0.0f;
	float m_angleX = 0.0f;
	float m_angleY = 0.0f;

	[HideInInspector]
	public tGameData.eGameType m_gameType = tGameData.eGameType.Max;
	public tGameData.eGameType[] m_hubSelectedType = new tGameData.eGameType[(int)tGameData.eGameType.Max];
	bool m_bPaused = false;

	int[,] m_screenShotNum = new int[(int)tGameData.eGameType.Max + 1, 32]; // For cheat shot naming
	bool m_pauseHitFlag = false;	// Used by the onboot MAS timer to see if this is Main or Cheat on first init
	bool m_unPauseHitFlag = false;	// ... And yes, we have to count on the Pause/Unpause events that do seem to happen

	// Automap related stuff
	[HideInInspector]
	public string m_editorRootPath = string.Empty;

	void Awake()
	{
		s_instance = this;

		tUtils.DontDestroyOnLoadRecursive(gameObject);

		// Don't know why, but Instantiate didn't seem to work.
		// These 2D cams with textures aren't meant to be unloaded anyway
		DontDestroyOnLoad(m_2DCamera.gameObject);
		m_2DCamera.clearFlags = CameraClearFlags.Depth;

		tLog.Log(tLog.eType.Scene, "tGlobals Ready");
	}

	public void ResetPauseUnpauseFlags()
	{
		m_pauseHitFlag = m_unPauseHitFlag = false;
	}

	public void FakePauseUnpause()
	{
		m_pauseHitFlag = m_unPauseHitFlag = true;
	}

	public bool HasPausedAndUnpaused()
	{
		return (m_pauseHitFlag && m_unPauseHitFlag);
	}

	public bool GamePaused()
	{
		return m_bPaused;
	}

	public void LoadMapScreen()
	{
		// GameHubPaused is a HubScreen that returns to the map screen
		// so we need a currentChapter to return to.
		if (tPlayer.Get().GetCurrentChapter() == tGameData.eChapter.None)
		{
			tPlayer.Get().SetCurrentChapter(tGameData.eChapter.LiftShaft);
		}

		tGameHUDControl.Get().SetVisible(false); // Never was fading it out

		Get().m_2DCamera.enabled = true;

		tGameData.eChapter chapter = tPlayer.Get().GetCurrentChapter();
		string scene = tGameData.Get().GetMapSceneName(chapter);
		Application.LoadLevel(scene);
	}

	void Update()
	{
		UpdateTiltValues();

		if (Input.GetKeyDown(KeyCode.S))
		{
			ScreenShot(false);
		}
		
		if (Input.GetKeyDown(KeyCode.C))
		{
			ScreenShot(true);
		}
	}

	public void GamePaused(bool bPaused)
	{
		m_bPaused = bPaused;
		tGameTime.Get().SetScale(m_bPaused ? 0.0f : 1.0f);
	}

	// Taken from AngryBots example and rearranged to avoid some repetition
	void UpdateTiltValues()
	{
		bool bSetLimit = false;
		float nx = 0.0f;
		float ny = 0.0f;

		if (Application.platform == RuntimePlatform.IPhonePlayer ||
		    Application.platform == RuntimePlatform.Android)
		{
			// Fix for orientation
			float igx, igy, igz;
			if (Application.platform == RuntimePlatform.Android)
			{
				igx = Input.acceleration.y;
				igy = -Input.acceleration.x;
				igz = Input.acceleration.z;
			}
			else
			{
				igx = -Input.acceleration.y;
				igy = Input.acceleration.x;
				igz = Input.acceleration.z;
			}

			// Compute the angle of the gravity vector
			// with the plane formed by the horizontal vectors.
			float amplifier = 1f - Mathf.Abs(igx);
			amplifier -= 0.1f;
			if (amplifier < 0) amplifier = 0;
			
			// Compute the angles
			m_angleX = Mathf.Atan2(igy, igz) * Mathf.Rad2Deg;
			
			if(m_angleX >= 0) m_angleX = -(180f - m_angleX);
			else m_angleX = 180f + m_angleX;

			m_angleX *= amplifier;
			
			if (m_angleX > 90f) m_angleX = 90f;
			if (m_angleX < -90f) m_angleX = -90f;
			
			m_angleY = -Mathf.Atan2(igx, igz) * Mathf.Rad2Deg;
			if (m_angleY >= 0f) m_angleY = -(180f - m_angleY);
			else m_angleY = 180f + m_angleY;
			
			if(m_angleY > 90f) m_angleY = 90f;
			if(m_angleY < -90f) m_angleY = -90f;

			if (m_angleX > m_tiltRangeX) m_angleX = m_tiltRangeX;
			if (m_angleX < -m_tiltRangeX) m_angleX = -m_tiltRangeX;
			
			if (m_angleY > m_tiltBaseY + m_tiltRangeY) m_tiltBaseY = m_angleY - m_tiltRangeY;
			if (m_angleY < m_tiltBaseY - m_tiltRangeY) m_tiltBaseY = m_angleY + m_tiltRangeY;

			// Output
			nx = (m_angleX - m_tiltBaseX) / m_tiltRangeX;
			ny = (m_angleY - m_tiltBaseY) / m_tiltRangeY;

			// Fix orientation really again
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				nx = -nx;
				ny = -ny;
			}

			// Low-pass filter
			m_tiltX = (m_tiltX * 9.0f + nx) * 0.1f;
			m_tiltY = (m_tiltY * 9.0f + ny) * 0.1f;

			bSetLimit = false;
		}
		else
		{
			// HACK: to do clicking-drag instead of mouse tracking like in AngryBots,
			// press in the game screen (but outside the buttons) to capture mouse
			// coords. Need to do a keyDown because scenes might load with down on
			// the mouse so it's missed otherwise and repeat erroneous values.
			if(!m_tiltMousePressed)
			{
				if(Input.GetMouseButton(0)) m_tiltMousePressed = true;
			}
			else
			{
				if(Input.GetMouseButton(0))
				{
					float mx = Input.mousePosition.x - m_tiltMouseOX;
					float my = Input.mousePosition.y - m_tiltMouseOY;
					m_tiltMouseX -= mx;
					if(m_tiltMouseX > Screen.width) m_tiltMouseX = Screen.width;
					if(m_tiltMouseX < -Screen.width) m_tiltMouseX = -Screen.width;
					m_tiltMouseY -= my;
					if(m_tiltMouseY > Screen.height) m_tiltMouseY = Screen.height;
					if(m_tiltMouseY < -Screen.height) m_tiltMouseY = -Screen.height;
					
					nx = -(m_tiltMouseX / Screen.width) * 0.5f;
					ny = -(m_tiltMouseY / Screen.height) * 0.5f;

					bSetLimit = true;
				}
				else
				{
					m_tiltMousePressed = false;
				}
			}

			// Store old mouse position
			m_tiltMouseOX = Input.mousePosition.x;
			m_tiltMouseOY = Input.mousePosition.y;
		}

		if (bSetLimit)
		{
			// Convert a mouse dist. from limit (and center) to a normalized tilt value,
			// so grabbing the edge of the screen will get -1 or 1 out of the final filter pass

			// X
			float range = m_tiltLimitX2 - m_tiltLimitX1;
			float valX = nx - m_tiltLimitX1;
			float percX = valX / range;
			nx = (percX * 2.0f) - 1.0f;

			// Y
			range = m_tiltLimitY2 - m_tiltLimitY1;
			float valY = ny - m_tiltLimitY1;
			float percY = valY / range;
			ny = (percY * 2.0f) - 1.0f;

			// Clamp again incase we were cheating to get these values back beyond normal.
			if(nx > 1.0f) nx = 1.0f;
			if(nx < -1.0f) nx = -1.0f;
			if(ny > 1.0f) ny = 1.0f;
			if(ny < -1.0f)ny = -1.0f;

			// Low-pass filter
			m_tiltX = (m_tiltX * 9.0f + nx) * 0.1f;
			m_tiltY = (m_tiltY * 9.0f + ny) * 0.1f;
		}

		if(m_cheatShots)
		{
			m_tiltX = 0.0f;
			m_tiltY = 1.0f;
		}
    }

	public void ResetScreenShotCount()
	{
		m_screenShotNum[(int)m_gameType, m_levelNum] = 0;
	}

	public void ScreenShot(bool bForCheat)
	{
		if(bForCheat)
		{
			if(m_cheatShots)
			{
				string gt = tGameData.Get().GetGameTypeName(m_gameType);
				string lv = (m_levelNum + 1).ToString("00");
				string sc = m_screenShotNum[(int)m_gameType, m_levelNum].ToString("00");

				string png = "w:/MacGyver/screenshots/" + gt + "_L" + lv + "_F" + sc + ".png";
				m_screenShotNum[(int)m_gameType, m_levelNum]++;

				Application.CaptureScreenshot(png);
			}
		}
		else
		{
			string png = "w:/MacGyver/screenshots/SceenShot" + m_screenShotNum[(int)tGameData.eGameType.Max, 0].ToString("00") + ".png";
			m_screenShotNum[(int)tGameData.eGameType.Max, 0]++;

			Application.CaptureScreenshot(png);
		}
	}

	// Added this to try out some things for WP8
	void OnApplicationPause(bool bPaused)
	{
		tLog.Log(tLog.eType.Default, "tGlobals Paused: " + bPaused);
		if (bPaused)
		{
			m_pauseHitFlag = true;
		}
		else
		{
			m_unPauseHitFlag = true;
		}
	}
}
