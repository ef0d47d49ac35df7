/*
 * Plays one comic as a chain of camera moves. Play shows the comic, hides every entry's speech
 * bubble and starts at entry 0. Each frame, Update tweens the shared comic camera's position and
 * orthographic size from wherever it stood toward the entry's camera, shows that entry's bubble,
 * waits the entry's time, then moves on to the next entry. After the last entry the state becomes
 * Finished, which IsFinished reports. m_state holds the current phase and gives the time used by
 * the tween and the wait.
 */
using UnityEngine;

public class tComic : MonoBehaviour
{
    private enum eState
    {
        Idle,
        Move,
        Wait,
        Finished
    };

    private tState m_state = new tState();

    public tComicAnimEntry[] m_entries;

    /// <summary>
    /// The entry now moving or waiting; it only goes up, from 0 up to m_entries.Length.
    /// </summary>
    int m_entry;
    Vector3 m_fromPos;
    float m_fromSize;

    public void Hide()
    {
        gameObject.SetActiveRecursively( false );
    }

    public void Play()
    {
        gameObject.SetActiveRecursively( true );
        // Bubbles stay hidden until their own move ends, so a replay starts with all of them
        // hidden again.
        for ( int i = 0; i < m_entries.Length; i++ )
        {
            m_entries[i].m_speechBubble.SetActiveRecursively( false );
        }
        // Play needs at least one entry: Update indexes m_entries[m_entry] in the Move state.
        m_entry = 0;
        StartMove();
    }

    public bool IsFinished()
    {
        return ( m_state.GetMain() == (int)eState.Finished );
    }

    void StartMove()
    {
        Camera camera = tComicScreen.Get().m_comicCamera;
        // The move starts from where the camera stands now, so entry 2 starts where entry 1 ended.
        m_fromPos = camera.transform.position;
        m_fromSize = camera.orthographicSize;
        m_state.SetMain( (int)eState.Move );
    }

    // Update is called once per frame
    void Update()
    {
        m_state.Update();

        switch ( (eState)m_state.GetMain() )
        {
            // move the comic camera to the entry's camera, then show its bubble
            case eState.Move:
                {
                    tComicAnimEntry entry = m_entries[m_entry];
                    Camera camera = tComicScreen.Get().m_comicCamera;
                    float value = tUtils.Tween( m_state.GetTime(), entry.m_moveDuration );
                    // A negative tween value is taken as the end of the move; clamping it to 1
                    // lands the camera exactly on the entry's camera on this last frame.
                    if ( value < 0 )
                    {
                        value = 1.0f;
                        entry.m_speechBubble.SetActiveRecursively( true );
                        m_state.SetMain( (int)eState.Wait );
                    }
                    camera.transform.position = Vector3.Lerp( m_fromPos, entry.m_camera.transform.position, value );
                    camera.orthographicSize = Mathf.Lerp( m_fromSize, entry.m_camera.orthographicSize, value );
                }
                break;

            case eState.Wait:
                if ( m_state.GetTime() > m_entries[m_entry].m_waitTime )
                {
                    m_entry++;
                    // Three entries give moves 0, 1 and 2; when m_entry reaches 3 the comic is
                    // Finished and the camera stays on the last panel.
                    if ( m_entry < m_entries.Length )
                    {
                        StartMove();
                    }
                    else
                    {
                        m_state.SetMain( (int)eState.Finished );
                    }
                }
                break;
        }
    }
}
