/*
 * Keeps an on-screen debug log in development builds: static Log calls create the logger on first
 * use, wrap each message into short lines, and push them onto a fixed-size history per message
 * type. OnGUI draws one type at a time, chosen with an on-screen button. Release builds neither
 * record nor draw, because Awake copies Debug.isDebugBuild into m_bEnabled.
 */
using UnityEngine;

public class tLog : MonoBehaviour
{
    public enum eType
    {
        None = -1,

        Default,
        Shopping,
        Push,
        Ads,
        Scene,
        Error,

        Max
    };

    private const int m_maxStrings = 60;
    private const int m_maxStringWidth = 70;
    private const int m_maxTotalStringLength = 2000;

    private static tLog s_instance = null;
    private bool m_bImportantTriggered = false;
    private bool m_bEnabled = false;

    /// <summary>
    /// One row per type with 60 slots; slot 0 is the newest line, older lines shift toward the end
    /// and the oldest drops off.
    /// </summary>
    private string[,] m_logStrings = new string[(int)eType.Max, m_maxStrings];

    public static string[] s_logTypes = { "Default", "Shopping", "Push", "Ads", "Scene", "Error", "Max" };
    /// <summary>
    /// Type currently drawn; None hides the panel.
    /// </summary>
    public static eType s_logType = eType.None;

    [HideInInspector]
    public Font m_debugFont;

    public static tLog Get() {
        return s_instance;
    }

    /// <summary>
    /// AddComponent runs Awake immediately, so m_bEnabled is set before the first Log call uses the
    /// new instance.
    /// </summary>
    public static tLog GetInstance() {
        if (s_instance == null) {
            GameObject logGO = new GameObject("tLog");
            Object.DontDestroyOnLoad(logGO);
            s_instance = logGO.AddComponent<tLog>();
        }
        return s_instance;
    }

    void Awake() {
        m_bEnabled = Debug.isDebugBuild;
    }

    void Update() {
        if (m_bEnabled) {
            if (m_debugFont == null) {
                m_debugFont = (Font)Resources.Load("DebugFont");
            }
        }
    }

    //add a string to the uh...string table
    public static void Log(string full) {
        Log(eType.Default, full);
    }

    /// <summary>
    /// An Error switches the view to the Error list, is written, then sets m_bImportantTriggered,
    /// after which OutputLog discards every later message of any type.
    /// </summary>
    public static void Log(eType type, string full) {
        tLog logger = tLog.GetInstance();

        if (logger.m_bEnabled) {
            if (type == eType.Error) {
                s_logType = eType.Error;
                logger.m_bImportantTriggered = false;
                logger.OutputLog(type, full);
                logger.m_bImportantTriggered = true;
            } else {
                logger.OutputLog(type, full);
            }
        }
    }

    /// <summary>
    /// Example: a 150-character message yields a 70-character chunk, then a chunk of three dots
    /// plus the next 67 characters, then the final 16 characters (dots plus 13). Each chunk is
    /// pushed to slot 0, so a wrapped message is displayed with its last chunk above its first.
    /// </summary>
    void OutputLog(eType type, string full) {
        if (m_bEnabled) {
            if (!m_bImportantTriggered) {

                if (full.Length > m_maxTotalStringLength) {
                    full = full.Substring(0, m_maxTotalStringLength) + " <TRUNCATED>";
                }

                while (full.Length > 0) {
                    string chunk;
                    int currentLength = full.Length;
                    if (currentLength > m_maxStringWidth) {
                        chunk = full.Substring(0, m_maxStringWidth);
                        full = "..." + full.Substring(m_maxStringWidth, currentLength - m_maxStringWidth);
                    } else {
                        chunk = full;
                        full = string.Empty;
                    }

                    for (int i = (m_maxStrings-1); i > 0; i--) {
                        m_logStrings[(int)type, i] = m_logStrings[(int)type, i-1];
                    }
                    m_logStrings[(int)type, 0] = chunk;
                }
            }
        }
    }

    //render out the string table
    void OnGUI() {
        if (m_bEnabled) {
            if (GUI.Button(new Rect(20, 20, 80, 20), "Log Type")) {
                // Cycles None, Default, Shopping, Push, Ads, Scene, Error and back to None; None
                // is -1, so one step reaches Default at 0, and Max is never shown.
                s_logType = (eType)((int)s_logType + 1);
                if (s_logType >= eType.Max) {
                    s_logType = eType.None;
                }
            }

            if (s_logType != eType.None) {
                GUIStyle textStyle = new GUIStyle();
                textStyle.font = m_debugFont;
                textStyle.normal.textColor = Color.black;

                // draw a shadow background
                GUILayout.BeginArea(new Rect(Screen.width / 8, 20, Screen.width, Screen.height));
                GUILayout.Label(s_logTypes[(int)s_logType], textStyle);
                for (int i = 0; i < m_maxStrings; i++) {
                    if (m_logStrings[(int)s_logType, i] != null) {
                        GUILayout.Label(m_logStrings[(int)s_logType, i], textStyle);
                    }
                }
                GUILayout.EndArea();

                // draw the debug text on top
                GUILayout.BeginArea(new Rect(Screen.width / 8 - 2, 18, Screen.width, Screen.height));
                textStyle.normal.textColor = Color.white;
                GUILayout.Label(s_logTypes[(int)s_logType], textStyle);
                for (int i = 0; i < m_maxStrings; i++) {
                    if (m_logStrings[(int)s_logType, i] != null) {
                        GUILayout.Label(m_logStrings[(int)s_logType, i], textStyle);
                    }
                }
                GUILayout.EndArea();
            }
        }
    }
}
