/*
 * Controls one chapter's map scene and registers itself as a singleton in Awake. Update drives a
 * state machine. Init waits for the common control scene, sets the player's chapter if none is
 * set, and loads "MapScreenCommon" additively when it is absent. It then sets the borders and
 * music before entering Open. While Open, each frame moves or orbits the camera from the tilt
 * values, flickers lasers at a rate tied to chapter completion, and refreshes the bomb timer text
 * from solved puzzles. Start must run before Open so that the camera origin and the laser timer
 * array exist.
 */
using UnityEngine;

public class tMapScreen : MonoBehaviour 
{
	enum eState
	{
		Init = 0,
		Idle,
		Open
	}

	public enum eParallaxMode
	{
		None = -1,
		MoveCamera = 0,
		RotateCamera = 1
	}	
	
	/// <summary>
	/// The chapter this scene represents; it becomes the player's chapter only when none is set,
	/// and it is the chapter whose completion drives the lasers.
	/// </summary>
	public tGameData.eChapter m_chapter = tGameData.eChapter.Max;
	public tMarkers m_markers;
	public AudioClip m_music;
	public eParallaxMode m_parallaxMode;
	public Camera m_camera;
	public float m_focalDistance = 5.0f;
	public float m_cameraMinX;
	public float m_cameraMaxX;
	public float m_cameraMinY;
	public float m_cameraMaxY;
	public GameObject[] m_lasers;
	private int m_numLasers;
	private float[] m_laserTimers;
	public TextMesh m_bombTimer;
	/// <summary>
	/// One character is revealed per solved puzzle, by puzzle index; the cap of 9 puzzles means
	/// indices up to 8 are read.
	/// </summary>
	private string m_bombCode = "9573287945";
	
	Vector3 m_originalPos = Vector3.zero;
	Vector3 m_originalAt = Vector3.zero;
	
	tState m_state = new tState();

	static tMapScreen s_instance = null;
	
	public static tMapScreen Get()
	{
		return s_instance;
	}
	
	void Awake()
	{
		s_instance = this;
	}
	
	// Use this for initialization
	void Start() 
	{
		if (m_camera != null)
		{
			m_originalPos = m_camera.transform.position;
			// Captured once, so RotateCamera rebuilds the pose from these values each frame
			// instead of accumulating rotation.
			m_originalAt = m_camera.transform.forward;
		}

		m_numLasers = 0;
		
		if (m_lasers != null)
		{
			m_numLasers = m_lasers.Length;
			m_laserTimers = new float[m_numLasers];
			
			for (int i = 0; i < m_numLasers; i++)
			{
				m_laserTimers[i] = 0.0f;
			}
		}
		
		UpdateBombTimer();
	}
	
	// Update is called once per frame
	void Update() 
	{
		m_state.Update();
		
		switch ((eState)m_state.GetMain())
		{
			case eState.Init:
				switch (m_state.GetSub())
				{
					case 0:
						if (tCommonControl.Get() == null)
						{
							tLog.Log(tLog.eType.Error, "No common control in this scene");
						}
						else
						{
							if (tCommonControl.Get().CommonSceneReady())
							{
								if (tPlayer.Get().GetCurrentChapter() == tGameData.eChapter.None)
								{
									tPlayer.Get().SetCurrentChapter(m_chapter);
								}
								
								if (tMapScreenCommon.Get() == null)
								{
									Application.LoadLevelAdditive("MapScreenCommon");
								}
								
								// The sub step advances once the load is requested; case 1 then
								// polls each frame until the loaded scene has registered
								// tMapScreenCommon.
								m_state.IncSub();
							}
						}
						break;
					
					case 1:
						if (tMapScreenCommon.Get() != null)
						{
							// Show/hide borders, must be after common control scene has been loaded and initialized.
							tBorder.Get().SetTopBorder(0.0f, true);
							tBorder.Get().SetBottomBorder(0.0f, true);
							
							// Replaces the first music slot with this chapter's track before the
							// theme tune is requested.
							tLevelSound.Get().m_musicClips[0].m_clip = m_music;
							tSound.Get().PlayLevelMusic(tLevelSound.eMusic.ThemeTune);
	
							m_state.SetMain((int)eState.Open);
						}
						break;
				}
				break;
			
			case eState.Open:
				UpdateParallax();
				UpdateLasers();
				
				// Update timer 5 times a second.
				if ((((int)(m_state.GetTime()*10.0f)) & 1) == 0)
				{
					UpdateBombTimer();
				}
				
				break;
		}
	}
	
	void UpdateParallax()
	{
		// Tilt values are mapped from [-1,1] to [0,1]; for example, a tilt of 0 gives 0.5, so the
		// camera sits at the midpoint of its min/max range.
		float sx = (tGlobals.Get().m_tiltX + 1.0f) * 0.5f;
		float sy = (tGlobals.Get().m_tiltY + 1.0f) * 0.5f;
		
		float camRangeX = m_cameraMaxX - m_cameraMinX;
		float xCam = m_cameraMinX + (camRangeX * sx);

		float camRangeY = m_cameraMaxY - m_cameraMinY;
		float yCam = m_cameraMinY + (camRangeY * sy);

		switch (m_parallaxMode)
		{
			case eParallaxMode.MoveCamera:
			{
				// Move camera around.
				Vector3 localPosition = m_camera.transform.localPosition;
				localPosition.x = xCam;
				localPosition.y = yCam;

				m_camera.transform.localPosition = localPosition;

				break;
			}		
		
			case eParallaxMode.RotateCamera:
			{
				// at is a fixed pivot m_focalDistance along the original facing. Resetting
				// position and rotation each frame, then orbiting by xCam degrees around world up
				// and by yCam around world right, keeps the result absolute. In this mode the
				// min/max ranges are therefore angles in degrees.
				Vector3 dist = m_originalAt * m_focalDistance; 
				
				Vector3 at = m_originalPos + dist;
				
				m_camera.transform.position = at - dist;
				m_camera.transform.rotation = Quaternion.identity;
	
				// Axis-angle approach.
				m_camera.transform.RotateAround(at, Vector3.up, -xCam);
				m_camera.transform.RotateAround(at, Vector3.right, yCam);
				m_camera.transform.LookAt(at);
				
				break;
			}
		}
	}
	
	void UpdateLasers()
	{
		// Completion becomes a percentage. Each timer expiry rolls 0–99, and the laser turns on
		// only if the roll exceeds it. Example: at 30% about 69 rolls in 100 switch it on for
		// 0.1–1 s, and otherwise it is off for under 0.1 s. At 100% it stays off after every
		// expiry.
		float comp = tGameData.Get().GetFractionComplete(m_chapter);
		comp = comp * 100.0f;
		
		float delta = tGameTime.Get().Delta();
		
		for (int i = 0; i < m_numLasers; i++)
		{
			m_laserTimers[i] -= delta;
			
			if (m_laserTimers[i] < 0.0f)
			{
				int r = Random.Range(0, 100);
				
				if (r > comp)
				{
					m_lasers[i].renderer.enabled = true;
					m_laserTimers[i] = Random.Range(0.1f, 1.0f);
				}
				else
				{
					m_lasers[i].renderer.enabled = false;
					m_laserTimers[i] = Random.Range(0.0f, 0.1f);
				}
			}
		}
	}
	
	void UpdateBombTimer()
	{		
		if ((m_bombTimer != null) && (tPlayer.Get() != null))
		{
			string text = string.Empty;
			
			tGameData.eChapter chapter = tPlayer.Get().GetCurrentChapter();
			
			int numPuzzles = tGameData.Get().GetNumPuzzlesInChapter(chapter);
			
			// Ignore chapters with more than 9 levels
			if (numPuzzles > 9)
			{
				numPuzzles = 9;
			}
			
			for (int i = 0; i < numPuzzles; i++)
			{
				tPuzzleID puzzleID = tGameData.Get().GetPuzzleID(chapter, i);
				if (tPlayer.Get().GetBestTime(puzzleID) >= 0.0f)
				{
					text += m_bombCode.Substring(i, 1);
				}
				else
				{
					// Random number between 2 - 9, to fill out the number slots.
					text += Random.Range(2, 10).ToString();
				}
			}
			
			m_bombTimer.text = text;			
		}
	}
}
