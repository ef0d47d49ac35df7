// tGameControl.cs
//

using UnityEngine;


/// <summary>
/// Drives one puzzle scene through a frame-by-frame state machine (Init, Intro, Playing, Editing,
/// Complete, LoadMapScreen), where each main state steps through numbered sub-steps held in m_state
/// and advanced from Update. Init waits for the shared scene and optional editor menu, then loads
/// the level text and calls the virtual SetUpLevel hook; Intro blends the game camera from the
/// intro camera to its parallax position; Playing runs the timer; Complete records results and
/// flies the camera off; LoadMapScreen fades out and hands back to the map screen. Public calls
/// such as Completed and QuitToMapScreen only switch the main state, and the work happens on later
/// Update calls.
/// </summary>
public class tGameControl : MonoBehaviour
{
    public enum eState
    {
        Init,
        Intro,
        Playing,
        Editing,
        Complete,
        LoadMapScreen
    }

    /// <summary>
    /// Set to the most recently awoken instance in Awake; Get returns null before any Awake has
    /// run.
    /// </summary>
    private static tGameControl s_instance = null;

    /// <summary>
    /// Distance from the camera to the focus point used for rotate-mode parallax, and also the
    /// length of the corkscrew fly-out.
    /// </summary>
    public  float               m_focalDistance = 5.0f;
    /// <summary>
    /// Captured in Awake from the 3D camera; rotate-mode parallax rebuilds the camera position from
    /// this and m_originalAt every frame.
    /// </summary>
    private Vector3             m_originalPos = Vector3.zero;
    private Vector3             m_originalAt = Vector3.zero;
    /// <summary>
    /// Camera position when the corkscrew starts, recorded just before Complete moves to its final
    /// sub-step.
    /// </summary>
    private Vector3             m_corkscrewFrom = Vector3.zero;
    /// <summary>
    /// May be replaced once from tGlobals during Init when the globals request it.
    /// </summary>
    public  bool                m_bEditing = false;

    /// <summary>
    /// Zero-based; GetLevelDataFullPath adds one when naming the level file.
    /// </summary>
    public  int                 m_levelNum;
    public  GameObject          m_editorBits;
    public  Camera              m_game2DCamera;
    public  Camera              m_game3DCamera;
    public  Camera              m_introCamera;
    public  tMapScreen.eParallaxMode
                                m_parallaxMode;
    /// <summary>
    /// Tilt of -1 maps to the Min value and +1 to the Max value; in MoveCamera mode these are
    /// positions, in RotateCamera mode they are used as rotation angles in degrees.
    /// </summary>
    public  float               m_cameraMinX;
    public  float               m_cameraMaxX;
    public  float               m_cameraMinY;
    public  float               m_cameraMaxY;
    public  tGameData.eGameType m_gameType = tGameData.eGameType.Max;

    public  GameObject          m_helpTemplate;
    public  GameObject[]        m_helpPages;
    /// <summary>
    /// Cleared at the end of every UpdateParallax, so ShakeCamera must be called each frame to keep
    /// the shake going.
    /// </summary>
    private float               m_cameraShakeAmount = 0.0f;

    tState                      m_state = new tState();

    /// <summary>
    /// Smoothed frame rate, updated every frame in Update.
    /// </summary>
    protected float             m_fps = 30.0f;
    /// <summary>
    /// Raw level text, or null when no resource exists at the level path.
    /// </summary>
    protected string            m_levelData;

    /// <summary>
    /// Accumulates only while in Playing with m_bTimerRunning set; becomes the best-time candidate
    /// on completion.
    /// </summary>
    private float               m_gameTime = 0.0f;
    private bool                m_bTimerRunning = false;
    private bool                m_bReadOnly = false;
    private bool                m_bLaunchedFromEditor = false;
    /// <summary>
    /// Guards the Complete state so the screen shot is taken once.
    /// </summary>
    private bool                m_bShotTaken = false;


    public void SetLevelNum(int levelNum)
    {
        m_levelNum = levelNum;
    }

    //
    // Puzzle has been completed
    //
    public void Completed()
    {
        // Only changes state; the completion work runs in the next Update.
        m_state.SetMain((int)eState.Complete);
    }

    public void LoadAndSetupLevel()
    {
        m_state.SetMain((int)eState.Init);
    }

    public float GetGameTime()
    {
        return m_gameTime;
    }

    public void SetTimerRunning(bool bRunning)
    {
        m_bTimerRunning = bRunning;
    }
    public bool IsPlaying()
    {
        return m_state.GetMain() == (int)eState.Playing;
    }

    /// <summary>
    /// The amount is consumed on the next UpdateParallax and only affects the RotateCamera mode.
    /// </summary>
    public void ShakeCamera(float amount)
    {
        m_cameraShakeAmount = amount;
    }

    public static tGameControl Get()
    {
        return s_instance;
    }

    void Awake()
    {
        s_instance = this;

        if (m_game3DCamera != null)
        {
            // Read here, before any Update, so the parallax maths has the authored pose to work
            // from.
            m_originalPos = m_game3DCamera.transform.position;          // This camera pos corresponds to parallax centred position
            m_originalAt  = m_game3DCamera.transform.forward;
        }

        // Make sure help hidden in game
        if (m_helpTemplate != null)
        {
            m_helpTemplate.SetActiveRecursively(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
         // Running average of fps (actually rocks about a bit)
        float fps = 1.0f / Time.deltaTime;
        // Weights the old average by nine tenths: an average of 30 with a 60 fps frame gives
        // (30*9+60)/10 = 33.
        m_fps = (m_fps * 9.0f + fps) / 10.0f;

        m_state.Update();
        switch ((eState)m_state.GetMain())
        {
            case eState.Init:
                switch (m_state.GetSub())
                {
                    // Without a common control the sub-step never advances, so the error is logged
                    // every frame.
                    case 0:
                        // If tGlobals instance is null then we've loaded this scene as you might do when tweaking it in run mode...
                        m_bLaunchedFromEditor = tGlobals.Get() == null;

                        // Wait for all the bits in the prefab, CommonControl, to be ready...
                        if (tCommonControl.Get() == null)
                        {
                            tLog.Log(tLog.eType.Error, "No common control in this scene");
                        }
                        else
                        {                            
                            m_state.IncSub();
                        }
                        break;
                    case 1:
                        if (tCommonControl.Get().CommonSceneReady())
                        {
                            // Init language for this scene... (this localizes objects in the scene)
                            tLocalization.Get().InitTextMeshes(gameObject);
                            if (m_helpTemplate != null)
                            {
                                tLocalization.Get().InitTextMeshes(m_helpTemplate);
                            }

                            // The globals flag is cleared after it is read, so the editing value
                            // is taken from globals only once.
                            if (tGlobals.Get().m_bGetEditingFlagFromGlobals)         // Can stop editor (in the game scene) being stuck in editing mode by doing this...
                            {
                                m_bEditing = tGlobals.Get().m_bEditing;
                                tGlobals.Get().m_bGetEditingFlagFromGlobals = false;
                            }
                            if (m_bEditing == true)
                            {
                                // Place the editor menu scene above this
                                if (tEditorMenuScreen.Get() == null)
                                {
                                    // Loaded additively so the editor menu sits on top of this
                                    // scene without unloading it.
                                    Application.LoadLevelAdditive("EditorMenu");
                                }

                                m_state.IncSub();
                            }
                            else
                            {
                                if (m_editorBits != null)
                                {
                                    m_editorBits.SetActiveRecursively(false);
                                }

                                m_state.IncSub();
                                // Two increments skip the wait for the editor menu and go straight
                                // to setup.
                                m_state.IncSub();
                            }
                        }
                        break;
                    case 2:     // Wait for the editor lot...

                        if (tEditorMenuScreen.Get() != null)
                        {
                            m_state.IncSub();
                        }
                        break;
                    case 3:
                        if (m_game2DCamera != null)         // Camera no longer required, remove it so scene guid referencing not complicated
                        {
                            Destroy(m_game2DCamera.gameObject);
                        }
                        if (m_introCamera != null)
                        {
                            m_introCamera.camera.enabled = false;
                        }

                        // if we're cheating to get camera for shot
                        if (tGlobals.Get().m_cheatShots && tPlayer.Get().GetCurrentChapter() == tGameData.eChapter.Bomb)
                        {
                            // Fixed camera pose for screen shots of the Bomb chapter; clamping max
                            // Y to 0 limits upward parallax.
                            m_originalPos = new Vector3(0, 0, -6);
                            m_cameraMaxY = 0;
                        }

                        tBorder.Get().SetTopBorder(0.0f, true);
                        tBorder.Get().SetBottomBorder(0.0f, true);

                        tButtonManager.Get().Initialise();

                        // if we launched the game from the editor we need to set some information here
                        if (m_bLaunchedFromEditor)
                        {
                            // A directly launched scene has no chosen chapter or puzzle, so the
                            // globals are filled from this scene's own settings; Complete reads
                            // the puzzle id from globals later.
                            tPlayer.Get().SetCurrentChapter(tGameData.eChapter.LiftShaft);
                            tGlobals.Get().m_gameType = m_gameType;
                            tGlobals.Get().m_levelNum = m_levelNum;
                        }

                        // Make the puzzle played counter the same as current number (will always be -1 as only incremented after solved)
                        tPuzzleID puzzleID = new tPuzzleID();
                        puzzleID.m_gameType = m_gameType;
                        puzzleID.m_levelNumber = m_levelNum;
                        tPlayer.Get().IncPuzzlePlayed(puzzleID);

                        tGameHUDControl.Get().SetVisible(true);

                        // The level text must be loaded before SetUpLevel, which subclasses
                        // override to build the puzzle from it.
                        LoadLevelData();
                        SetUpLevel();
                        // Reset after setup so setup time is not counted.
                        m_gameTime = 0.0f;
                        if (m_bEditing == true)
                        {
                            // Skip the intro, move onto editing state...
                            tFade.Get().FadeIn();
                            m_state.SetMain((int)eState.Editing);
                        }
                        else
                        {
                            m_state.SetMain((int)eState.Intro);        // Switch to real stuff
                        }
                        break;
                }
                break;

            case eState.Intro:          // Intro anim... (just zoom from now to final game camera pos for now...)

                switch (m_state.GetSub())
                {
                    case 0:
                        // Snaps the game camera to the intro pose so the fade-in shows the intro
                        // view.
                        m_game3DCamera.transform.position = m_introCamera.transform.position;
                        m_game3DCamera.transform.localRotation = m_introCamera.transform.localRotation;
                        tFade.Get().FadeIn();
                        if (tProjectSettings.Get().m_bCheatForLanguageTesting == true)
                        {
                            // Jumps to the blend step with the timer already at the 2-second tween
                            // length, skipping the 1-second hold.
                            m_state.SetTime(2.0f);
                            m_state.SetSub(2);
                        }
                        else
                        {
                            m_state.IncSub();
                        }
                        break;

                    case 1:
                        // Holds the intro pose for one second before the blend begins.
                        if (m_state.GetTime() > 1)
                        {
                            m_state.SetTime(0);
                            m_state.IncSub();
                        }
                        break;

                    case 2:
                        // Runs before the blend so the game camera first sits at its parallax
                        // target; the blend then goes from the intro pose toward that target.
                        UpdateParallax();       // Update parallax of background images etc.

                        float lambda = tUtils.Tween(m_state.GetTime(), 2.0f);

                        // A negative tween result is treated as the end of the 2-second blend:
                        // lambda is clamped to 1 so the last frame lands exactly on the target,
                        // and the sub-step moves to waiting for the fade.
                        if (lambda < 0)
                        {
                            lambda = 1;
                            m_state.IncSub();
                        }

                        Vector3 pos = Vector3.Lerp(m_introCamera.transform.position, m_game3DCamera.transform.position, lambda);
                        Quaternion rot = Quaternion.Lerp(m_introCamera.transform.localRotation, m_game3DCamera.transform.localRotation, lambda);

                        m_game3DCamera.transform.position = pos;
                        m_game3DCamera.transform.localRotation = rot;
                        break;

                    case 3:

                        if (tFade.Get().FadeFinished())
                        {
                            // Opens the pause menu with true the first time the player meets this
                            // puzzle type.
                            if (!tPlayer.Get().PuzzleTypePlayed(tGlobals.Get().m_gameType))
                            {
                                tPauseMenu.Get().Open(true);
                            }

                            m_state.SetMain((int)eState.Playing);
                        }

                        break;
                }
                break;

            case eState.Playing:
                switch (m_state.GetSub())
                {
                    case 0:
                        // Waits for the intro fade so the screen-shot count is reset once, just as
                        // play starts.
                        if (tFade.Get().FadeFinished())
                        {
                            // Clear screen shot count
                            tGlobals.Get().ResetScreenShotCount();

                            m_state.IncSub();
                        }
                        break;
                    case 1:
                        // Run timer
                        if (m_bTimerRunning)
                        {
                            // Uses tGameTime's delta rather than Unity's, so the timer follows
                            // that class's notion of game time.
                            m_gameTime += tGameTime.Get().Delta();
                        }

                        // The F key forces completion.
                        if (Input.GetKeyDown(KeyCode.F))        // Force puzzle to be completed...
                        {
                            Completed();
                        }
                        break;
                }
                UpdateParallax();       // Update parallax of background images etc.
                break;


            case eState.Editing:            // Use in game editor
                switch (m_state.GetSub())
                {
                    case 0:
                        tEditorMenuScreen.Get().SwitchToGameEditMode();

                        // A read-only level shows a warning and waits for it to be dismissed;
                        // otherwise the two increments skip the message step.
                        if (m_bReadOnly)
                        {
                            tMessageBox.Get().Open(tMessageBox.eType.Ok, "WARNING!", "Level file is read only!");
                            m_state.IncSub();                       
                        }
                        else
                        {
                            m_state.IncSub();
                            m_state.IncSub();
                        }
                        break;

                    case 1:
                        // Any button other than None counts as dismissal.
                        if (tMessageBox.Get().GetResult() != tMessageBox.eButtonID.None)
                        {
                            tMessageBox.Get().Close();
                            m_state.IncSub();
                        }
                        break;

                    case 2:
                        if (m_editorBits != null)
                        {
                            m_editorBits.SetActiveRecursively(true);
                        }

                        m_state.IncSub();
                        break;

                    // Idle sub-step; editing continues while the editor menu is in control.
                    case 3:
                        break;
                }
                break;

            case eState.Complete:
                switch (m_state.GetSub())
                {
                    case 0:
                        // Marks the puzzle type as played, which stops the first-time pause menu
                        // in Intro from opening again.
                        tPlayer.Get().PuzzleTypePlayed(tGlobals.Get().m_gameType, true);

                        // Stop timer
                        SetTimerRunning(false);

                        // Play sound effect
                        tSound.Get().PlayGlobalSFX(tSound.eSfx.PuzzleComplete, tSound.Priority.High);

                        // Display 'Well Done' message
                        tGameHUDControl.Get().PlayWellDone();

                        // Set best time this level
                        tPuzzleID puzzleID = new tPuzzleID();
                        // Uses the globals' puzzle id, which Init copies from this scene when
                        // launched directly.
                        puzzleID.m_gameType = tGlobals.Get().m_gameType;
                        puzzleID.m_levelNumber = tGlobals.Get().m_levelNum;
                        tPlayer.Get().SetBestTime(puzzleID, m_gameTime);
                        tFuseboxx.Get().SetLevelCompleted(puzzleID);
                        tPlayer.Get().Save();

                        // Taking the shot here so the camera is still at the original position, not 'flung away'
                        m_bShotTaken = false;
                        m_state.IncSub();
                        break;

                    case 1:

                        // Waits half a second before the shot so the Well Done message has begun;
                        // the camera has not yet moved.
                        if (!m_bShotTaken && m_state.GetTime() > 0.5f)
                        {
                            // Take screen shot
                            tGlobals.Get().ScreenShot(true);
                            m_bShotTaken = true;
                        }

                        // Leaves after 4.5 seconds, when the Well Done animation ends, or on F,
                        // whichever comes first.
                        if (m_state.GetTime() > 4.5f || tGameHUDControl.Get().WellDoneFinished() || Input.GetKeyDown(KeyCode.F))
                        {
                            // Fade out audio tracks
							tSound.Get().FadeOutMusic(1);

                            // Records the start point before the state timer is reset, because
                            // UpdateCorkscrew measures its travel from this point using that
                            // timer.
                            m_corkscrewFrom = m_game3DCamera.transform.position;
                            m_state.SetTime(0);
                            m_state.IncSub();
                        }
                        break;

                    case 2:
                        // UpdateCorkscrew advances the sub-step itself when it finishes, so this
                        // case runs only until then.
                        bool bFinished = UpdateCorkscrew();

                        if (bFinished || tProjectSettings.Get().m_bCheatForLanguageTesting)
                        {
                            tGameData.eChapter chapter = tPlayer.Get().GetCurrentChapter();

                            // The map screen is loaded only when a chapter is set; with None, the
                            // state stays in Complete.
                            if (chapter != tGameData.eChapter.None)
                            {
                                m_state.SetMain((int)eState.LoadMapScreen);
                            }
                        }

                        break;
                }
                break;

            case eState.LoadMapScreen:      // Delay until fade out ready to load map screen...
                switch (m_state.GetSub())
                {
                    case 0:
                        // The corkscrew may already have started the fade-out; it is only started
                        // here if the screen is still faded in.
                        if (tFade.Get().IsFadedIn())
                        {
                            tFade.Get().FadeOut("meanwhile");       // Needed as background is unloaded
                        }
                        // Advances whether or not a fade was started, so step 1 waits on whichever
                        // fade is running.
                        m_state.IncSub();
                        break;
                    case 1:
                        if (tFade.Get().FadeFinished())
                        {
                            tGlobals.Get().LoadMapScreen();             // Switch back to map screen
                            // Advances past the last case so the map screen load is requested only
                            // once.
                            m_state.IncSub();
                        }
                        break;
                }
                break;          
        }

    }


    private void UpdateParallax()
    {
        bool bDoUpdate = true;
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
        else if (m_gameType == tGameData.eGameType.LockOut ||
                 m_gameType == tGameData.eGameType.DownToTheWire)
        {
            bDoUpdate = true;
        }

        if (bDoUpdate && m_game3DCamera != null)
        {
            // Maps tilt from -1..1 to 0..1: a tilt of 0 gives 0.5, so with min -2 and max 2 x
            // becomes -2 + 4*0.5 = 0.
            float posX = (tGlobals.Get().m_tiltX + 1.0f) * 0.5f;
            float posY = (tGlobals.Get().m_tiltY + 1.0f) * 0.5f;

            float range = m_cameraMaxX - m_cameraMinX;
            float x = m_cameraMinX + range * posX;

            range = m_cameraMaxY - m_cameraMinY;
            float y = m_cameraMinY + range * posY;

            switch (m_parallaxMode)
            {
                // Moves only local x and y; z and rotation keep their current values.
                case tMapScreen.eParallaxMode.MoveCamera:
                    {
                        Vector3 pos = m_game3DCamera.transform.localPosition;
                        pos.x = x;
                        pos.y = y;
                        m_game3DCamera.transform.localPosition = pos;
                    }
                    break;
                case tMapScreen.eParallaxMode.RotateCamera:
                    {
                        // Virtual camera will always point down same axis (z), compute focus point by taking the
                        // camera pos, moving towards dir and then projecting a point 'in frame of reference'
                        // taking into account current rotation. Once gotten this we can add tilt (offset the y/x pos)
                        // then once moved we can set the new pos and at using that. No strafing will be introduced
                        // using this method and even tilt about z becomes a range of movement which is cool...

                        Vector3 dirToFocusPoint = m_originalAt * m_focalDistance;
                        // Both vectors come from Awake, so the focus point stays fixed in the
                        // world whatever the tilt.
                        Vector3 focusPoint = m_originalPos + dirToFocusPoint;

                        // Random vibration here, focus point in space won't appear to move, but you could
                        // set the position back to the focus point if you wanted...

                        float xMove = UnityEngine.Random.Range(-m_cameraShakeAmount, m_cameraShakeAmount);
                        float yMove = UnityEngine.Random.Range(-m_cameraShakeAmount, m_cameraShakeAmount);
                        Vector3 shake = new Vector3(xMove, yMove, 0);

                        // focusPoint minus dirToFocusPoint equals m_originalPos, so the camera
                        // restarts each frame from its authored position plus shake, with rotation
                        // reset, before being orbited.
                        m_game3DCamera.transform.position = focusPoint - dirToFocusPoint + shake;
                        m_game3DCamera.transform.rotation = Quaternion.identity;
                        // Orbits about the fixed focus point, by -x degrees around world up and
                        // then y degrees around world right, and LookAt keeps it aimed at the
                        // point, offset by half the shake.
                        m_game3DCamera.transform.RotateAround(focusPoint, Vector3.up, -x);
                        m_game3DCamera.transform.RotateAround(focusPoint, Vector3.right, y);
                        m_game3DCamera.transform.LookAt(focusPoint + shake*0.5f);
                    }
                    break;
            }
        }

        // Cleared in every mode, so a shake request lasts one frame.
        m_cameraShakeAmount = 0.0f;
    }


    // Will return 'true' when complete...
    private bool UpdateCorkscrew()
    {
        bool bComplete = false;

        // A 2-second tween on the state timer; a negative value marks the end of it.
        float frac = tUtils.Tween(m_state.GetTime(), 2);

        // When time to fade out
        if (frac > 0.75f && tFade.Get().IsFadedIn())
        {
            tFade.Get().FadeOut("meanwhile");
        }

        if (frac < 0)
        {
            frac = 1;
            bComplete = true;
            // Advancing here moves Complete past its corkscrew step, so the caller must check the
            // return value on this same frame.
            m_state.IncSub();
        }

        Vector3 dir = m_game3DCamera.transform.forward;

        // The camera moves forward from the start point by up to m_focalDistance: with a distance
        // of 5 and frac 0.5 it sits 2.5 units ahead.
        Vector3 at = m_corkscrewFrom + dir * m_focalDistance * frac;

        m_game3DCamera.transform.position = at;

        // Rotating about an axis through the camera's own position leaves the position unchanged
        // and rolls the camera 60 degrees per unit of game-time delta.
        m_game3DCamera.transform.RotateAround(at, dir, -tGameTime.Get().Delta() * 60);

        return bComplete;
    }


    //
    // Used in tutorial stuff (although unused)
    // 
    private void OnBackButtonClicked()
    {
        // Restart game (clear history)
        Application.LoadLevel("MainMenu");
    }

    public string GetLevelDataFullPath()
    {
        string gameTypeName = tGameData.Get().GetGameTypeName(m_gameType);
        string levelPath = "LevelData/" + gameTypeName;
        // The number is one-based and two digits: level 0 of a type whose name is N gives
        // "LevelData/N/N01".
        return string.Format(levelPath + "/" + gameTypeName + "{0:00}", m_levelNum + 1);
    }

    public void LoadLevelData()
    {
        m_levelData = null;
        string path = GetLevelDataFullPath();

        // Check preloaded data...
        if (m_levelData == null)
        {
            // Resources.Load takes the path without a file extension; a missing asset leaves
            // m_levelData null.
            TextAsset textAsset = (TextAsset)Resources.Load(path);

            if (textAsset)
            {
                m_levelData = textAsset.text;
            }
            else
            {
                m_levelData = null;
            }
        }
    }

    /// <summary>
    /// Hook for subclasses, called in Init after LoadLevelData, so it can rely on m_levelData being
    /// set or null.
    /// </summary>
    virtual public void SetUpLevel()
    {

    }

    virtual public void RestartLevel()
    {

    }

    virtual public string CreateSaveBuffer()
    {
        return null;
    }

    public void OnPauseClicked(tButton button)
    {
        // Pause requests are ignored outside the Playing state.
        if (m_state.GetMain() == (int)eState.Playing)
        {
            tPauseMenu.Get().Open(false);
        }
    }

    public void QuitToMapScreen()
    {
        // Goes through the same fade-out and load steps as the end of a completed puzzle.
        m_state.SetMain((int)eState.LoadMapScreen);
    }

}
