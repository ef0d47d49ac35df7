/*
 * Holds the game's static content and story progress as one persistent instance. On Start it reads
 * the comma-separated levels resource into one tChapter per chapter, recording each chapter's
 * puzzles and how many of them must be completed to unlock the next chapter. The query methods
 * read those chapters. UpdateGameStage moves the player's stage forward one step per call, based
 * on the stage and completion count held by tPlayer, and leaves the comms name, comic number and
 * post index to play in public fields. CheatGameStage rebuilds player progress for a chosen stage
 * by writing best times and unlocking chapters. Awake must run before Get is used, and Start must
 * run before any chapter query.
 */
using UnityEngine;

public class tGameData : MonoBehaviour
{
    /// <summary>
    /// These are static and not read-only, so any script can read or reassign them without going
    /// through the instance.
    /// </summary>
    public static int eLayerHUD = 8;
    public static int eLayer3D = 9;

    /// <summary>
    /// Values 0 to Max-1 index m_gameTypeNames and m_gameSceneNames by position, so the enum and
    /// both arrays must keep the same order. None (-1) is not a valid index.
    /// </summary>
    public enum eGameType
    {
        None = -1,
        LaserQuest,
        LockOut,
        DownToTheWire,
        PipeFitter,
        DirectCurrent,
        ChemicalReaction,

        /// <summary>
        /// Max equals the number of game types, 6, and bounds the token-matching loop in Start.
        /// </summary>
        Max,
    };
    
    /// <summary>
    /// Returns eChapter.Max, which is 6. This value sizes m_chapters and bounds every loop over it.
    /// </summary>
    public int GetNumChapters()
    {
        return (int)eChapter.Max;
    }

    /// <summary>
    /// Values 0 to 5 index m_chapters, m_mapNames and m_mapSceneNames. None (-1) marks that no
    /// chapter is current and must never be used as an index. Max counts the chapters.
    /// </summary>
    public enum eChapter
    {
        None = -1,
        LiftShaft,
        LockedDoor,
        VentShaft,
        PipeRoom,
        ControlPanel,
        Bomb,

        Max,
    };

    /// <summary>
    /// The numeric order is part of the logic, because CheatGameStage compares stages with &gt;=
    /// and steps back by one. New stages must therefore be inserted in story order. Each chapter
    /// follows the pattern GoTo (post), Posted (comms), DoneComms, then CompletedN milestones, then
    /// PlayedEndComms.
    /// </summary>
    public enum eGameStage
    {
        NewGame,
        FirstPuzzle,

        PostedFromLiftShaft,

        DoneCommsAtLiftShaft,

        LiftShaftCompleted3,

        LiftShaftPlayedEndComms,

        GoToLockedDoor,

        PostedFromLockedDoor,

        DoneCommsAtLockedDoor,

        LockedDoorCompleted3,

        LockedDoorCompleted6,

        LockedDoorCompleted9,

        LockedDoorPlayedEndComms,

        GoToVentShaft,

        PostedFromVentShaft,

        DoneCommsAtVentShaft,

        VentShaftCompleted3,

        VentShaftCompleted6,

        VentShaftCompleted9,

        VentShaftCompleted11,

        VentShaftPlayedEndComms,

        GoToPipeRoom,

        PostedFromPipeRoom,

        DoneCommsAtPipeRoom,

        PipeRoomCompleted3,

        PipeRoomCompleted6,

        PipeRoomCompleted9,

        PipeRoomCompleted11,

        PipeRoomCompleted13,

        PipeRoomPlayedEndComms,

        GoToControlPanel,

        PostedFromControlPanel,

        DoneCommsAtControlPanel,

        ControlPanelCompleted2,

        ControlPanelCompleted5,

        ControlPanelCompleted8,

        ControlPanelCompleted10,

        ControlPanelCompleted13,

        ControlPanelPlayedEndComms,

        GoToBomb,

        PostedFromBomb,

        DoneCommsAtBomb,

        BombCompleted2,

        BombCompleted3,

        BombCompleted6,

        BombCompleted8,

        BombPlayedEndComms,

        PlayedEndComic,

        PostedStoryComplete,

        PostedGameComplete, // No comms to play for PostedGameComplete, as this is the end!
    };
    
    /// <summary>
    /// Holds one entry per chapter and is created in Start. It is null until then, so every chapter
    /// query depends on Start having run.
    /// </summary>
    private tChapter[] m_chapters = null;

    /// <summary>
    /// Lowercase tokens matched against the first field of each levels-file line. Position j
    /// corresponds to eGameType value j.
    /// </summary>
    private string[] m_gameTypeNames = { "laser", "lock", "wire", "pipe", "current", "chemical" };
    /// <summary>
    /// Indexed by eChapter value in GetMapName.
    /// </summary>
    private string[] m_mapNames = { "lift_shaft", "locked_door", "pipe_room", "control_panel", "vent_shaft", "bomb" };

    /// <summary>
    /// Indexed by eChapter value in GetMapSceneName.
    /// </summary>
    private string[] m_mapSceneNames = { "MapScreen1LiftShaft", "MapScreen2LockedDoor", "MapScreen3PipeRoom", "MapScreen4ControlPanel", "MapScreen5VentShaft", "MapScreen6Bomb" };
    /// <summary>
    /// Indexed by eGameType value in GetGameSceneName, in the same order as the enum.
    /// </summary>
    private string[] m_gameSceneNames = { "Game1LaserQuest", "Game2LockOut", "Game3DownToTheWire", "Game4PipeFitter", "Game5DirectCurrent", "Game6ChemicalReaction" };

    

    /// <summary>
    /// Raw text of the levels resource. It stays null when the resource cannot be loaded.
    /// </summary>
    private string m_levelsData = null;

    /// <summary>
    /// Written at the end of every UpdateGameStage call. Null means there are no comms to play.
    /// </summary>
    [HideInInspector]
    public string m_commsToPlay = null;

    /// <summary>
    /// Comic number chosen by the last UpdateGameStage call: 1 to 6, or -1 for none.
    /// </summary>
    [HideInInspector]
    public int m_comicToPlay = -1;

    /// <summary>
    /// Post index chosen by the last UpdateGameStage call: 0 to 7, or -1 for none. It is reset to
    /// -1 at the start of each call.
    /// </summary>
    [HideInInspector]
    public int m_facebookPost = -1;
    
    /// <summary>
    /// Assigned in Awake, so Get returns null before any instance has awakened.
    /// </summary>
    private static tGameData s_instance = null;

    public string GetMapSceneName(eChapter chapter)
    {
        // A chapter of None or Max falls outside the array, and indexing with it throws
        // IndexOutOfRangeException.
        return m_mapSceneNames[(int)chapter];
    }

    public string GetGameSceneName(eGameType game)
    {
        // Same indexing rule as the map lookups: only values 0 to 5 are valid.
        return m_gameSceneNames[(int)game];
    }

    public string GetGameTypeName(eGameType type)
    {
        return m_gameTypeNames[(int)type];
    }

    public string GetMapName(eChapter chapter)
    {
        return m_mapNames[(int)chapter];
    }

    public static tGameData Get()
    {
        return s_instance;
    }

    /// <summary>
    /// Registers this component as the instance Get returns and keeps its GameObject alive across
    /// scene loads. Each Awake overwrites s_instance, so Get returns the most recently awakened
    /// instance.
    /// </summary>
    void Awake()
    {
        s_instance = this;

        DontDestroyOnLoad(gameObject);

        tLog.Log( tLog.eType.Scene, "tGameData Ready" );
    }

	// Use this for initialization
	void Start ()
    {
        // Chapters are built here, after Awake. Other scripts can reach the instance from their
        // own Awake, but must not query chapters until this has run.
        LoadLevelsFile();

        // Extract the levels per chapter from the levels file
        string wholeFile = m_levelsData.Replace("\r", System.String.Empty);
        // Carriage returns were stripped first, so files with Windows line endings split cleanly
        // on newline alone.
        string[] lines = wholeFile.Split('\n');

        // Every chapter gets an initialised tChapter before parsing, so a chapter with no lines in
        // the file still exists and reports no puzzles.
        m_chapters = new tChapter[GetNumChapters()];
        for (int i = 0; i < GetNumChapters(); i++)
        {
            m_chapters[i] = new tChapter();
            m_chapters[i].Init();
        }

        // Go through the lines of configuration information
        // "Level" will be used to set the current chapter
        // Any token prefixed by the token for a game type will have an associated puzzle number added to the chapter (using the current chapter) to keep track of overall game progress
        int currentChapter = (int)eChapter.None;
        // Worked example: the lines "level,2", then "required,8", then "laser,1,4" select chapter
        // index 1, set its required count to 8, and add LaserQuest puzzles with levels 0 and 3. An
        // empty line splits to one empty token, matches no key, and is skipped.
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i];
            string[] tokens = line.Split(',');
            // Keys are compared in lowercase, so "Level" and "LEVEL" also match. Chapter and level
            // numbers in the file are 1-based and are converted to 0-based here.
            if (tokens[0].ToLower() == "level")
            {
                currentChapter = System.Convert.ToInt32(tokens[1]) - 1;
            }
            else if (tokens[0].ToLower() == "required")
            {
                // Stored on the current chapter. CheckForUnlock and GetFractionLeftToUnlock
                // compare completed puzzles against this count.
                int numRequired = System.Convert.ToInt32(tokens[1]);
                m_chapters[currentChapter].SetRequiredLevels(numRequired);
            }
            else
            {
	            // A game-type token adds every number after it on the same line as a puzzle of
	            // that type to the current chapter. Puzzles are added in the order they are
	            // written.
	            for (int j = 0; j < (int)eGameType.Max; j++)
	            {
	                if (tokens[0].ToLower() == m_gameTypeNames[j])
	                {
	                    for (int k = 1; k < tokens.Length; k++)
	                    {
	                        int level = System.Convert.ToInt32(tokens[k]) - 1;
	                        m_chapters[currentChapter].AddPuzzle((eGameType)j, level);
	                    }
	                }
	            }
            }
        }
    }
	
    void Update()
    {
    }

    /// <summary>
    /// Unlocks the chapter after the player's current one once its completed puzzles reach that
    /// chapter's required count, and returns what tPlayer.UnlockChapter reports. With no current
    /// chapter it checks nothing and returns false. Example: with required 8 and 8 completed in
    /// LiftShaft, LockedDoor is unlocked.
    /// </summary>
    public bool CheckForUnlock()
    {
        bool unlockedNewChapter = false;

        int currentChapter = (int)tPlayer.Get().GetCurrentChapter();
        if (currentChapter != (int)eChapter.None)
        {
            int numRequiredLevels = m_chapters[currentChapter].GetRequiredLevels();
            int numCompletedPuzzles = m_chapters[currentChapter].GetNumCompletedPuzzles();

            bool enoughCompleted = (numCompletedPuzzles >= numRequiredLevels);
            if (enoughCompleted)
            {
                // Incrementing the enum moves to the next chapter value, so unlock order follows
                // the declared order of eChapter.
                eChapter newChapter = tPlayer.Get().GetCurrentChapter();
                newChapter++;
                unlockedNewChapter = tPlayer.Get().UnlockChapter(newChapter);
            }
        }

        return unlockedNewChapter;
    }

    /// <summary>
    /// Returns the share of the required count still outstanding. Example: required 10 and
    /// completed 4 gives 1 - 0.4 = 0.6. Only the upper bound is clamped, so 12 completed of 10
    /// required gives -0.2.
    /// </summary>
    public float GetFractionLeftToUnlock(eChapter chapter)
    {
        float requiredLevels = (float)m_chapters[(int)chapter].GetRequiredLevels();
        float completedPuzzles = (float)m_chapters[(int)chapter].GetNumCompletedPuzzles();
        
        float fractionLeft = 1.0f - (completedPuzzles / requiredLevels);
        if (fractionLeft > 1.0f)
        {
            fractionLeft = 1.0f;
        }
        return fractionLeft;
    }

    /// <summary>
    /// Measures against every puzzle in the chapter rather than the required count. Example: 4
    /// completed of 12 gives about 0.333.
    /// </summary>
    public float GetFractionComplete(eChapter chapter)
    {
        int numLevelsInChapter = m_chapters[(int)chapter].GetNumPuzzles();
        int numLevelsCompletedInChapter = m_chapters[(int)chapter].GetNumCompletedPuzzles();
        return (float)numLevelsCompletedInChapter / (float)numLevelsInChapter;
    }
    
    public int GetNumPuzzlesInChapter(eChapter chapter)
    {
        return m_chapters[(int)chapter].GetNumPuzzles();
    }

    public tPuzzleID GetPuzzleID(eChapter chapter, int index)
    {
        return m_chapters[(int)chapter].GetPuzzleID(index);
    }

    /// <summary>
    /// Counts by a linear scan over the chapter's puzzles in index order.
    /// </summary>
    public int GetNumPuzzlesOfTypeInChapter(eChapter chapter, eGameType type)
    {
        int numLevels = m_chapters[(int)chapter].GetNumPuzzles();

        int numOfType = 0;
        for (int i = 0; i < numLevels; i++)
        {
            if (m_chapters[(int)chapter].GetPuzzleID(i).m_gameType == type)
            {
                numOfType++;
            }
        }

        return numOfType;
    }

    public tPuzzleID GetFirstPuzzleOfType(eChapter chapter, eGameType type)
    {
        return m_chapters[(int)chapter].GetFirstPuzzleOfType(type);
    }

    /// <summary>
    /// Returns the index-th puzzle of the given type, counting only that type in chapter order.
    /// Example: if the chapter's puzzles are laser, lock, laser, then asking for laser with index 1
    /// returns the puzzle at position 2.
    /// </summary>
    public tPuzzleID GetPuzzleID(eChapter chapter, eGameType type, int index)
    {
        int numLevels = m_chapters[(int)chapter].GetNumPuzzles();

        int numOfType = 0;
        for (int i = 0; i < numLevels; i++)
        {
            if (m_chapters[(int)chapter].GetPuzzleID(i).m_gameType == type)
            {
                if (numOfType == index)
                {
                    return m_chapters[(int)chapter].GetPuzzleID(i);
                }
                numOfType++;
            }
        }
        // Reached when the chapter has index or fewer puzzles of the type, so callers must handle
        // a null result.
        return null;
    }
    
    /// <summary>
    /// Formats seconds as minutes and two-digit seconds, dropping the fraction. Example: 125.7
    /// becomes 125, which is 2 minutes and 5 seconds, giving "2:05".
    /// </summary>
    public string GetTimeString(float time)
    {
        int intTime = (int)time;
        int minutes = intTime / 60;
        // Anything of 100 minutes or more shows as "99:59". For example, 6000 seconds is 100
        // minutes and is capped.
        if (minutes > 99)
        {
            minutes = 99;
            intTime = 59;
        }
        else
        {
            intTime = intTime % 60;
        }
        
        return string.Format("{0}:{1:00}", minutes, intTime);
    }

    /// <summary>
    /// Loads LevelData/levels from a Resources folder as a TextAsset. When the asset is missing,
    /// m_levelsData is left null.
    /// </summary>
    void LoadLevelsFile()
    {
        m_levelsData = null;

        string levelsPath = "LevelData/levels";

        if (m_levelsData == null)
        {
            TextAsset levelsFile = (TextAsset)Resources.Load(levelsPath);
            if (levelsFile)
            {
                m_levelsData = levelsFile.text;
            }
        }
    }

    /// <summary>
    /// Moves the player's stored stage forward by at most one transition per call and publishes any
    /// comms, comic or post that the move triggers. The caller reads m_commsToPlay, m_comicToPlay
    /// and m_facebookPost after each call, then calls again to take the next step.
    /// </summary>
    public void UpdateGameStage()
    {
        string commsToPlay = null;
        int comicToPlay = -1;
        // Cleared on every call so a post index survives only for the call that chose it.
        m_facebookPost = -1;

        tGameData.eGameStage stage = tPlayer.Get().GetGameStage();
        tGameData.eChapter currentChapter = tPlayer.Get().GetCurrentChapter();
        // The count is taken once for the chapter that is current on entry. Cases that change the
        // current chapter do not refresh it during this call.
        int numCompletedPuzzles = m_chapters[(int)currentChapter].GetNumCompletedPuzzles();

        // Stages that queue a post or comms advance unconditionally. DoneComms and CompletedN
        // stages wait until the current chapter reaches their threshold. The last milestone stage
        // of each chapter waits here and relies on the unlock check after the switch.
        switch (tPlayer.Get().GetGameStage())
        {
            case tGameData.eGameStage.NewGame:
                // A new game queues the opening comms. It then waits at FirstPuzzle until the
                // first LiftShaft puzzle is completed, which selects post 0.
                commsToPlay = "comms_1";
                stage = tGameData.eGameStage.FirstPuzzle;
                break;

            case tGameData.eGameStage.FirstPuzzle:
                if (currentChapter == tGameData.eChapter.LiftShaft && numCompletedPuzzles > 0)
                {
                    m_facebookPost = 0;
                    stage = tGameData.eGameStage.PostedFromLiftShaft;
                }
                break;

            case tGameData.eGameStage.PostedFromLiftShaft:
                stage = tGameData.eGameStage.DoneCommsAtLiftShaft;
                break;

            case tGameData.eGameStage.DoneCommsAtLiftShaft:
                if (currentChapter == tGameData.eChapter.LiftShaft && numCompletedPuzzles >= 3)
                {
                    commsToPlay = "comms_lq_1";
                    stage = tGameData.eGameStage.LiftShaftCompleted3;
                }
                break;

            case tGameData.eGameStage.LiftShaftCompleted3:
                break;

            // Chapter transition: the comic is queued, the player's current chapter moves to the
            // next one, and the next call selects the post for arriving there.
            case tGameData.eGameStage.LiftShaftPlayedEndComms:
                comicToPlay = 1;
                tPlayer.Get().SetCurrentChapter(tGameData.eChapter.LockedDoor);
                stage = tGameData.eGameStage.GoToLockedDoor;
                break;
                
            // Entering a chapter selects that chapter's post. Its introductory comms follow on the
            // next call.
            case tGameData.eGameStage.GoToLockedDoor:
                {
                    m_facebookPost = 1;
                    stage = tGameData.eGameStage.PostedFromLockedDoor;
                }
                break;

            case tGameData.eGameStage.PostedFromLockedDoor:
                commsToPlay = "comms_3";
                stage = tGameData.eGameStage.DoneCommsAtLockedDoor;
                break;

            case tGameData.eGameStage.DoneCommsAtLockedDoor:
                if (currentChapter == tGameData.eChapter.LockedDoor && numCompletedPuzzles >= 3)
                {
                    commsToPlay = "comms_lo_1";
                    stage = tGameData.eGameStage.LockedDoorCompleted3;
                }
                break;

            case tGameData.eGameStage.LockedDoorCompleted3:
                if (currentChapter == tGameData.eChapter.LockedDoor && numCompletedPuzzles >= 6)
                {
                    commsToPlay = "comms_lo_2";
                    stage = tGameData.eGameStage.LockedDoorCompleted6;
                }
                break;

            case tGameData.eGameStage.LockedDoorCompleted6:
                if (currentChapter == tGameData.eChapter.LockedDoor && numCompletedPuzzles >= 9)
                {
                    commsToPlay = "comms_lo_3";
                    stage = tGameData.eGameStage.LockedDoorCompleted9;
                }
                break;

            case tGameData.eGameStage.LockedDoorCompleted9:
                break;

            case tGameData.eGameStage.LockedDoorPlayedEndComms:
                comicToPlay = 2;
                tPlayer.Get().SetCurrentChapter(tGameData.eChapter.VentShaft);
                stage = tGameData.eGameStage.GoToVentShaft;
                break;

            case tGameData.eGameStage.GoToVentShaft:
                {
                    m_facebookPost = 2;
                    stage = tGameData.eGameStage.PostedFromVentShaft;
                }
                break;

            case tGameData.eGameStage.PostedFromVentShaft:
                commsToPlay = "comms_5";
                stage = tGameData.eGameStage.DoneCommsAtVentShaft;
                break;

            case tGameData.eGameStage.DoneCommsAtVentShaft:
                if (currentChapter == tGameData.eChapter.VentShaft && numCompletedPuzzles >= 3)
                {
                    commsToPlay = "comms_pf_1";
                    stage = tGameData.eGameStage.VentShaftCompleted3;
                }
                break;

            case tGameData.eGameStage.VentShaftCompleted3:
                if (currentChapter == tGameData.eChapter.VentShaft && numCompletedPuzzles >= 6)
                {
                    commsToPlay = "comms_pf_2";
                    stage = tGameData.eGameStage.VentShaftCompleted6;
                }
                break;

            case tGameData.eGameStage.VentShaftCompleted6:
                if (currentChapter == tGameData.eChapter.VentShaft && numCompletedPuzzles >= 9)
                {
                    commsToPlay = "comms_pf_3";
                    stage = tGameData.eGameStage.VentShaftCompleted9;
                }
                break;

            case tGameData.eGameStage.VentShaftCompleted9:
                if (currentChapter == tGameData.eChapter.VentShaft && numCompletedPuzzles >= 11)
                {
                    commsToPlay = "comms_pf_4";
                    stage = tGameData.eGameStage.VentShaftCompleted11;
                }
                break;

            case tGameData.eGameStage.VentShaftCompleted11:
                break;

            case tGameData.eGameStage.VentShaftPlayedEndComms:
                comicToPlay = 3;
                tPlayer.Get().SetCurrentChapter(tGameData.eChapter.PipeRoom);
                stage = tGameData.eGameStage.GoToPipeRoom;
                break;

            case tGameData.eGameStage.GoToPipeRoom:
                {
                    m_facebookPost = 3;
                    stage = tGameData.eGameStage.PostedFromPipeRoom;
                }
                break;

            case tGameData.eGameStage.PostedFromPipeRoom:
                commsToPlay = "comms_7";
                stage = tGameData.eGameStage.DoneCommsAtPipeRoom;
                break;

            case tGameData.eGameStage.DoneCommsAtPipeRoom:
                if (currentChapter == tGameData.eChapter.PipeRoom && numCompletedPuzzles >= 3)
                {
                    commsToPlay = "comms_dw_1";
                    stage = tGameData.eGameStage.PipeRoomCompleted3;
                }
                break;

            case tGameData.eGameStage.PipeRoomCompleted3:
                if (currentChapter == tGameData.eChapter.PipeRoom && numCompletedPuzzles >= 6)
                {
                    commsToPlay = "comms_dw_2";
                    stage = tGameData.eGameStage.PipeRoomCompleted6;
                }
                break;

            case tGameData.eGameStage.PipeRoomCompleted6:
                if (currentChapter == tGameData.eChapter.PipeRoom && numCompletedPuzzles >= 9)
                {
                    commsToPlay = "comms_dw_3";
                    stage = tGameData.eGameStage.PipeRoomCompleted9;
                }
                break;

            case tGameData.eGameStage.PipeRoomCompleted9:
                // At 11 completed this stage moves directly to PipeRoomCompleted13, which then
                // waits for the unlock check.
                if (currentChapter == tGameData.eChapter.PipeRoom && numCompletedPuzzles >= 11)
                {
                    commsToPlay = "comms_dw_4";
                    stage = tGameData.eGameStage.PipeRoomCompleted13;
                }
                break;

            case tGameData.eGameStage.PipeRoomCompleted13:
                break;

            case tGameData.eGameStage.PipeRoomPlayedEndComms:
                comicToPlay = 4;
                tPlayer.Get().SetCurrentChapter(tGameData.eChapter.ControlPanel);
                stage = tGameData.eGameStage.GoToControlPanel;
                break;

            case tGameData.eGameStage.GoToControlPanel:
                {
                    m_facebookPost = 4;
                    stage = tGameData.eGameStage.PostedFromControlPanel;
                }
                break;

            case tGameData.eGameStage.PostedFromControlPanel:
                commsToPlay = "comms_9";
                stage = tGameData.eGameStage.DoneCommsAtControlPanel;
                break;

            case tGameData.eGameStage.DoneCommsAtControlPanel:
                if (currentChapter == tGameData.eChapter.ControlPanel && numCompletedPuzzles >= 2)
                {
                    commsToPlay = "comms_dc_1";
                    stage = tGameData.eGameStage.ControlPanelCompleted2;
                }
                break;

            case tGameData.eGameStage.ControlPanelCompleted2:
                if (currentChapter == tGameData.eChapter.ControlPanel && numCompletedPuzzles >= 5)
                {
                    commsToPlay = "comms_dc_2";
                    stage = tGameData.eGameStage.ControlPanelCompleted5;
                }
                break;

            case tGameData.eGameStage.ControlPanelCompleted5:
                if (currentChapter == tGameData.eChapter.ControlPanel && numCompletedPuzzles >= 8)
                {
                    commsToPlay = "comms_dc_3";
                    stage = tGameData.eGameStage.ControlPanelCompleted8;
                }
                break;

            case tGameData.eGameStage.ControlPanelCompleted8:
                if (currentChapter == tGameData.eChapter.ControlPanel && numCompletedPuzzles >= 10)
                {
                    commsToPlay = "comms_dc_4";
                    stage = tGameData.eGameStage.ControlPanelCompleted10;
                }
                break;

            case tGameData.eGameStage.ControlPanelCompleted10:
                if (currentChapter == tGameData.eChapter.ControlPanel && numCompletedPuzzles >= 13)
                {
                    commsToPlay = "comms_dc_5";
                    stage = tGameData.eGameStage.ControlPanelCompleted13;
                }
                break;

            case tGameData.eGameStage.ControlPanelCompleted13:
                break;

            case tGameData.eGameStage.ControlPanelPlayedEndComms:
                comicToPlay = 5;
                tPlayer.Get().SetCurrentChapter(tGameData.eChapter.Bomb);
                stage = tGameData.eGameStage.GoToBomb;
                break;

            case tGameData.eGameStage.GoToBomb:
                {
                    m_facebookPost = 5;
                    stage = tGameData.eGameStage.PostedFromBomb;
                }
                break;

            case tGameData.eGameStage.PostedFromBomb:
                commsToPlay = "comms_11";
                stage = tGameData.eGameStage.DoneCommsAtBomb;
                break;

            case tGameData.eGameStage.DoneCommsAtBomb:
                if (currentChapter == tGameData.eChapter.Bomb && numCompletedPuzzles >= 2)
                {
                    commsToPlay = "comms_cr_1";
                    stage = tGameData.eGameStage.BombCompleted2;
                }
                break;

            case tGameData.eGameStage.BombCompleted2:
                if (currentChapter == tGameData.eChapter.Bomb && numCompletedPuzzles >= 3)
                {
                    commsToPlay = "comms_cr_2";
                    stage = tGameData.eGameStage.BombCompleted3;
                }
                break;

            case tGameData.eGameStage.BombCompleted3:
                if (currentChapter == tGameData.eChapter.Bomb && numCompletedPuzzles >= 6)
                {
                    commsToPlay = "comms_cr_3";
                    stage = tGameData.eGameStage.BombCompleted6;
                }
                break;

            case tGameData.eGameStage.BombCompleted6:
                if (currentChapter == tGameData.eChapter.Bomb && numCompletedPuzzles >= 8)
                {
                    commsToPlay = "comms_cr_4";
                    stage = tGameData.eGameStage.BombCompleted8;
                }
                break;

            case tGameData.eGameStage.BombCompleted8:
                break;

            // No chapter follows Bomb, so only the final comic is queued and the current chapter
            // stays unchanged.
            case tGameData.eGameStage.BombPlayedEndComms:
                comicToPlay = 6;
                stage = tGameData.eGameStage.PlayedEndComic;
                break;

            case tGameData.eGameStage.PlayedEndComic:
                {
                    m_facebookPost = 6;

                    stage = tGameData.eGameStage.PostedStoryComplete;
                }
                break;

            // The final post requires every puzzle in every chapter to be completed, not just the
            // required counts. Until then the stage stays here on each call.
            case tGameData.eGameStage.PostedStoryComplete:
                {
                    // Check to see if all chapters are complete
                    bool allChaptersComplete = true;
                    for (int i = 0; i < GetNumChapters(); i++)
                    {
                        int numCompletedInChapter = m_chapters[i].GetNumCompletedPuzzles();
                        int numPuzzles = m_chapters[i].GetNumPuzzles();

                        if (numCompletedInChapter < numPuzzles)
                        {
                            allChaptersComplete = false;
                        }
                    }

                    if (allChaptersComplete)
                    {
                        m_facebookPost = 7;

                        stage = tGameData.eGameStage.PostedGameComplete;
                    }
                }
                break;

            case tGameData.eGameStage.PostedGameComplete:
                break;
        }
        
        // Runs only when the switch left the stage unchanged. Because of the && short-circuit,
        // CheckForUnlock, which unlocks the next chapter as a side effect, is skipped on calls
        // that already advanced. Example: at LiftShaftCompleted3 with the required count reached,
        // comms_2 is queued and the stage becomes LiftShaftPlayedEndComms.
        if (stage == tPlayer.Get().GetGameStage() && CheckForUnlock())
        {
            // Might need to play some comms now, so let's check
            switch (currentChapter)
            {
                case tGameData.eChapter.LiftShaft:
                    commsToPlay = "comms_2";
                    stage = tGameData.eGameStage.LiftShaftPlayedEndComms;
                    break;

                case tGameData.eChapter.LockedDoor:
                    commsToPlay = "comms_4";
                    stage = tGameData.eGameStage.LockedDoorPlayedEndComms;
                    break;

                case tGameData.eChapter.VentShaft:
                    commsToPlay = "comms_6";
                    stage = tGameData.eGameStage.VentShaftPlayedEndComms;
                    break;

                case tGameData.eChapter.PipeRoom:
                    commsToPlay = "comms_8";
                    stage = tGameData.eGameStage.PipeRoomPlayedEndComms;
                    break;

                case tGameData.eChapter.ControlPanel:
                    commsToPlay = "comms_10";
                    stage = tGameData.eGameStage.ControlPanelPlayedEndComms;
                    break;

                case tGameData.eChapter.Bomb:
                    commsToPlay = "comms_12";
                    stage = tGameData.eGameStage.BombPlayedEndComms;
                    break;
            }
        }

        // Both fields are overwritten on every call, including with null or -1, so a value must be
        // read before the next call replaces it.
        m_commsToPlay = commsToPlay;
        m_comicToPlay = comicToPlay;

        tPlayer.Get().SetGameStage(stage);
    }

    /// <summary>
    /// Rebuilds player progress as if the story had just reached newStage. It clears player data,
    /// stores the stage one below newStage, writes best times for puzzles, and unlocks every
    /// chapter the story passes on the way. Example: newStage LockedDoorCompleted3 stores
    /// DoneCommsAtLockedDoor, times LiftShaft puzzles 0 to required-1 and LockedDoor puzzles 0 to
    /// 2, unlocks LockedDoor and LiftShaft, and leaves LockedDoor current.
    /// </summary>
    public void CheatGameStage(tGameData.eGameStage newStage)
    {
        tGameData.eChapter currentChapter = tGameData.eChapter.None;
        tPlayer.Get().Clear();

        // The stage is stored one step earlier so that the next UpdateGameStage call performs the
        // step into newStage itself. NewGame stays at 0 because no stage comes before it.
        int gameStage = ((int)newStage == 0) ? 0 : (int)newStage - 1;
        tPlayer.Get().SetGameStage((tGameData.eGameStage)gameStage);

        // All coms and facebook posts have now finished for this part - need to do this in reverse order
        if ((int)newStage >= (int)tGameData.eGameStage.BombPlayedEndComms)
        {
            // Once a chapter's end comms are passed, its first required-count puzzles get times.
            // The narrower ranges that follow overlap this one and write the same 120 seconds
            // again.
            int numRequiredLevels = m_chapters[(int)tGameData.eChapter.Bomb].GetRequiredLevels();
            SetFakeTimes(tGameData.eChapter.Bomb, 0, numRequiredLevels-1);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.BombCompleted8)
        {
            SetFakeTimes(tGameData.eChapter.Bomb, 0, 7);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.BombCompleted6)
        {
            SetFakeTimes(tGameData.eChapter.Bomb, 0, 5);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.BombCompleted3)
        {
            SetFakeTimes(tGameData.eChapter.Bomb, 0, 2);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.BombCompleted2)
        {
            SetFakeTimes(tGameData.eChapter.Bomb, 0, 1);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.GoToBomb)
        {
            // Chapters are tested from Bomb downward, and currentChapter is set only while it is
            // still None. The latest chapter unlocked therefore becomes the current one.
            tPlayer.Get().UnlockChapter(tGameData.eChapter.Bomb);
            if (currentChapter == tGameData.eChapter.None)
            {
                currentChapter = tGameData.eChapter.Bomb;
            }
        }

        if ((int)newStage >= (int)tGameData.eGameStage.ControlPanelPlayedEndComms)
        {
            int numRequiredLevels = m_chapters[(int)tGameData.eChapter.ControlPanel].GetRequiredLevels();
            SetFakeTimes(tGameData.eChapter.ControlPanel, 0, numRequiredLevels-1);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.ControlPanelCompleted13)
        {
            SetFakeTimes(tGameData.eChapter.ControlPanel, 0, 12);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.ControlPanelCompleted10)
        {
            SetFakeTimes(tGameData.eChapter.ControlPanel, 0, 9);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.ControlPanelCompleted8)
        {
            SetFakeTimes(tGameData.eChapter.ControlPanel, 0, 7);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.ControlPanelCompleted5)
        {
            SetFakeTimes(tGameData.eChapter.ControlPanel, 0, 4);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.ControlPanelCompleted2)
        {
            SetFakeTimes(tGameData.eChapter.ControlPanel, 0, 1);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.GoToControlPanel)
        {
            // Same rule as for Bomb: ControlPanel becomes current only if no later chapter was
            // unlocked above.
            tPlayer.Get().UnlockChapter(tGameData.eChapter.ControlPanel);
            if (currentChapter == tGameData.eChapter.None)
            {
                currentChapter = tGameData.eChapter.ControlPanel;
            }
        }

        if ((int)newStage >= (int)tGameData.eGameStage.PipeRoomPlayedEndComms)
        {
            int numRequiredLevels = m_chapters[(int)tGameData.eChapter.PipeRoom].GetRequiredLevels();
            SetFakeTimes(tGameData.eChapter.PipeRoom, 0, numRequiredLevels-1);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.PipeRoomCompleted13)
        {
            SetFakeTimes(tGameData.eChapter.PipeRoom, 0, 12);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.PipeRoomCompleted11)
        {
            SetFakeTimes(tGameData.eChapter.PipeRoom, 0, 10);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.PipeRoomCompleted9)
        {
            SetFakeTimes(tGameData.eChapter.PipeRoom, 0, 8);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.PipeRoomCompleted6)
        {
            SetFakeTimes(tGameData.eChapter.PipeRoom, 0, 5);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.PipeRoomCompleted3)
        {
            SetFakeTimes(tGameData.eChapter.PipeRoom, 0, 2);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.GoToPipeRoom)
        {
            tPlayer.Get().UnlockChapter(tGameData.eChapter.PipeRoom);
            if (currentChapter == tGameData.eChapter.None)
            {
                currentChapter = tGameData.eChapter.PipeRoom;
            }
        }

        if ((int)newStage >= (int)tGameData.eGameStage.VentShaftPlayedEndComms)
        {
            int numRequiredLevels = m_chapters[(int)tGameData.eChapter.VentShaft].GetRequiredLevels();
            SetFakeTimes(tGameData.eChapter.VentShaft, 0, numRequiredLevels-1);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.VentShaftCompleted11)
        {
            SetFakeTimes(tGameData.eChapter.VentShaft, 0, 10);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.VentShaftCompleted9)
        {
            SetFakeTimes(tGameData.eChapter.VentShaft, 0, 8);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.VentShaftCompleted6)
        {
            SetFakeTimes(tGameData.eChapter.VentShaft, 0, 5);
        }
        if ((int)newStage >= (int)tGameData.eGameStage.VentShaftCompleted3)
        {
            SetFakeTimes(tGameData.eChapter.VentShaft, 0, 2);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.GoToVentShaft)
        {
            tPlayer.Get().UnlockChapter(tGameData.eChapter.VentShaft);
            if (currentChapter == tGameData.eChapter.None)
            {
                currentChapter = tGameData.eChapter.VentShaft;
            }
        }

        if ((int)newStage >= (int)tGameData.eGameStage.LockedDoorPlayedEndComms)
        {
            int numRequiredLevels = m_chapters[(int)tGameData.eChapter.LockedDoor].GetRequiredLevels();
            SetFakeTimes(tGameData.eChapter.LockedDoor, 0, numRequiredLevels-1);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.LockedDoorCompleted9)
        {
            SetFakeTimes(tGameData.eChapter.LockedDoor, 0, 8);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.LockedDoorCompleted6)
        {
            SetFakeTimes(tGameData.eChapter.LockedDoor, 0, 5);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.LockedDoorCompleted3)
        {
            SetFakeTimes(tGameData.eChapter.LockedDoor, 0, 2);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.GoToLockedDoor)
        {
            tPlayer.Get().UnlockChapter(tGameData.eChapter.LockedDoor);
            if (currentChapter == tGameData.eChapter.None)
            {
                currentChapter = tGameData.eChapter.LockedDoor;
            }
        }

        if ((int)newStage >= (int)tGameData.eGameStage.LiftShaftPlayedEndComms)
        {
            int numRequiredLevels = m_chapters[(int)tGameData.eChapter.LiftShaft].GetRequiredLevels();
            // LiftShaft has a single milestone, so only the end-comms range and puzzles 0 to 2 are
            // timed.
            SetFakeTimes(tGameData.eChapter.LiftShaft, 0, numRequiredLevels-1);
        }

        if ((int)newStage >= (int)tGameData.eGameStage.LiftShaftCompleted3)
        {
            SetFakeTimes(tGameData.eChapter.LiftShaft, 0, 2);
        }

        // Any stage after NewGame unlocks the first chapter. For NewGame itself nothing is
        // unlocked and the current chapter is set to None.
        if ((int)newStage > (int)tGameData.eGameStage.NewGame)
        {
            tPlayer.Get().UnlockChapter(tGameData.eChapter.LiftShaft);
            
            if (currentChapter == tGameData.eChapter.None)
            {
                currentChapter = tGameData.eChapter.LiftShaft;
            }
        }

        // Applied last, after all unlocks have been made.
        tPlayer.Get().SetCurrentChapter(currentChapter);
    }

    /// <summary>
    /// Records a 120-second best time for each puzzle index from start to end inclusive, in the
    /// chapter's puzzle order. For example, start 0 and end 7 cover eight puzzles. An end below
    /// start writes nothing.
    /// </summary>
    void SetFakeTimes(eChapter chapter, int start, int end)
    {
        for (int i = start; i <= end; i++)
        {
            tPuzzleID id = m_chapters[(int)chapter].GetPuzzleID(i);
            tPlayer.Get().SetBestTime(id, 120.0f);
        }
    }
}
