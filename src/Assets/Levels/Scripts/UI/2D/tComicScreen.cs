/*
 * Plays one comic from m_comics in a 2D scene and then leaves the scene, driven by a per-frame
 * state machine in Update. Update first waits for the common scene to be ready and saves the
 * shared 2D camera's settings. It then hides every comic, picks the comic index and plays that
 * comic with matching music. The continue button later moves on to one of two fades: when comic 0
 * was shown, a fade that re-runs InitComic with comic 7; otherwise a fade towards the map screen,
 * before which the saved camera settings are put back. tComicAnimEntry is a serializable data
 * holder with a camera, a speech bubble and two timings.
 */
using UnityEngine;

/// <summary>
/// Serializable so arrays of these entries can be edited in the Unity inspector; it holds data
/// only.
/// </summary>
[System.Serializable]
public class tComicAnimEntry
{
    public float m_moveDuration;
    public Camera m_camera;
    public GameObject m_speechBubble;
    public float m_waitTime;
}

public class tComicScreen : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and returned by Get, so with two instances Get returns whichever woke last.
    /// </summary>
    private static tComicScreen s_instance = null;

    private enum eState
    {
        InitScreen,
        InitComic,
        Open,
        PlayAnotherComic,
        LoadNextScene
    };

    /// <summary>
    /// Holds a main state (an eState cast to long) and a sub step that the Open, PlayAnotherComic
    /// and LoadNextScene branches advance with IncSub.
    /// </summary>
    private tState m_state = new tState();

    public Camera m_comicCamera;

    /// <summary>
    /// Index into m_comics; its inspector value is kept unless tGameData.m_comicToPlay holds
    /// something other than -1.
    /// </summary>
    public int m_comicNum;

    public tComic[] m_comics;

    /// <summary>
    /// Copies of the 2D camera's settings, taken by SetupCamera and written back by RestoreCamera
    /// before the map screen loads.
    /// </summary>
    Vector3 m_oldCamPos;
    float m_oldCamSize;
    CameraClearFlags m_oldCamClearFlags;
    Color m_oldCamColour;

    public static tComicScreen Get()
    {
        return s_instance;
    }

    // Use this for initialization
    void Awake()
    {
        s_instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Hides all comics at startup so none shows before the state machine chooses one.
        for ( int comic = 0; comic < m_comics.Length; comic++ )
        {
            m_comics[comic].Hide();
        }
    }

    // Update is called once per frame
    void Update()
    {
        m_state.Update();

        eState main = (eState)m_state.GetMain();

        switch ( main )
        {
            case eState.InitScreen:
                // Stays in InitScreen, logging an error every frame, while no common control
                // exists; otherwise it waits until the common scene reports ready.
                if ( tCommonControl.Get() == null )
                {
                    tLog.Log( tLog.eType.Error, "No common control in this scene" );
                }
                else
                {
                    if ( tCommonControl.Get().CommonSceneReady() )
                    {
                        tLocalization.Get().InitTextMeshes( gameObject );

                        // set camera
                        SetupCamera();

                        m_state.SetMain( (long)eState.InitComic );
                    }
                }
                break;

            case eState.InitComic:
                {
                    // Hiding again here matters because PlayAnotherComic returns to this state, so
                    // the comic shown before must be hidden before the next one plays.
                    for ( int comic = 0; comic < m_comics.Length; comic++ )
                    {
                        m_comics[comic].Hide();
                    }
                    if ( tGameData.Get().m_comicToPlay != -1 )
                    {
                        m_comicNum = tGameData.Get().m_comicToPlay;
                    }
                    tButtonManager.Get().Initialise();
                    tBorder.Get().Show( false );

                    m_state.SetMain( (long)eState.Open );
                }
                break;

            case eState.Open:
                {
                    switch ( m_state.GetSub() )
                    {
                        // begin comic
                        case 0:
                            {
                                // Comic 6 gets the FinalComic track; every other index gets the
                                // theme tune.
                                if ( m_comicNum == 6 )
                                {
                                    tSound.Get().PlayLevelMusic( tLevelSound.eMusic.FinalComic );
                                }
                                else
                                {
                                    tSound.Get().PlayLevelMusic( tLevelSound.eMusic.ThemeTune );
                                }
                                m_comics[m_comicNum].Play();
                                m_state.IncSub();
                            }
                            break;

                        // waiting for comic to finish
                        case 1:
                            {
                                // Polls every frame; sub step 2 then idles until the continue
                                // button changes the main state.
                                if ( m_comics[m_comicNum].IsFinished() )
                                {
                                    m_state.IncSub();
                                }
                            }
                            break;

                        // finished
                        case 2: break;
                    }
                }
                break;

            case eState.PlayAnotherComic:
                {
                    switch ( m_state.GetSub() )
                    {
                        case 0:
                            {
                                // Fades out with no scene name; once the fade reports finished,
                                // InitComic runs again and reads the m_comicToPlay value set by
                                // OnContinueButtonClicked.
                                tFade.Get().FadeOut( null );
                                m_state.IncSub();
                                break;
                            }

                        case 1:
                            {
                                if ( tFade.Get().FadeFinished() )
                                {
                                    m_state.SetMain( (int)eState.InitComic );
                                }
                                break;
                            }
                    }
                }
                break;

            case eState.LoadNextScene:
                {
                    switch ( m_state.GetSub() )
                    {
                        case 0:
                            {
                                tFade.Get().FadeOut( "meanwhile" );
                                m_state.IncSub();
                                break;
                            }

                        case 1:
                            {
                                if ( tFade.Get().FadeFinished() )
                                {
                                    // The camera is restored only after the fade has finished,
                                    // just before the map screen is loaded.
                                    RestoreCamera();
                                    // and load next scene
                                    tGlobals.Get().LoadMapScreen();
                                }
                                break;
                            }
                    }
                }
                break;
        }
    }

    void OnContinueButtonClicked( tButton button )
    {
        // Clicks outside the Open state are ignored, so pressing during initialisation or a
        // running fade does nothing; within Open a click is accepted at any sub step, even before
        // the comic finishes.
        if ( m_state.GetMain() == (int)eState.Open )
        {
            // Comic 0 chains to comic 7 through tGameData; any other comic fades the music over
            // 0.5 seconds and heads for the map screen.
            if ( m_comicNum == 0 )
            {
                // play the other comic
                tGameData.Get().m_comicToPlay = 7;
                m_state.SetMain( (int)eState.PlayAnotherComic );
            }
            else
            {
                tSound.Get().FadeOutMusic( 0.5f );
                m_state.SetMain( (int)eState.LoadNextScene );
            }
        }
    }


    // Camera

    void SetupCamera()
    {
        // Only saves the camera's values and disables its CameraAspectScript; GetComponent must
        // find that script on the camera for the disable to work.
        Camera camera = tGlobals.Get().m_2DCamera;

        // save whatever camera position we're looking at at the moment
        m_oldCamPos = camera.transform.position;
        m_oldCamSize = camera.orthographicSize;
        m_oldCamClearFlags = camera.clearFlags;
        m_oldCamColour = camera.backgroundColor;

        CameraAspectScript cas = camera.GetComponent<CameraAspectScript>();
        cas.enabled = false;
    }

    void RestoreCamera()
    {
        Camera camera = tGlobals.Get().m_2DCamera;

        camera.transform.position = m_oldCamPos;
        camera.orthographicSize = m_oldCamSize;
        camera.clearFlags = m_oldCamClearFlags;
        camera.backgroundColor = m_oldCamColour;

        CameraAspectScript cas = camera.GetComponent<CameraAspectScript>();

        // The fade background is moved to the restored camera position shifted 2 units along z, so
        // a camera at (0, 0, -10) puts it at (0, 0, -8).
        Vector3 pos = m_oldCamPos;
        pos.z += 2.0f;
        tFade.Get().m_background.transform.position = pos;

        cas.enabled = true;
    }
}
