/*
 * Keeps the player's progress: a table of unlock state, best time and play count for each game
 * type and level, plus bitmasks for unlocked chapters, awarded items, played puzzle types and
 * flags. Awake builds the table and sets the Init state. The first Update then calls Clear and
 * LoadLocal and moves to Idle, so IsLoaded stays false until that frame. SaveLocal writes
 * everything to PlayerPrefs. Only Save, SetFlag, PuzzleTypePlayed, SetAppLinks and LoadLocal's
 * callers touch storage, so best times, unlocks, chapters and items are persisted only when one of
 * the saving calls runs later.
 */
using UnityEngine;

public class tPlayer : MonoBehaviour
{
	/// <summary>
	/// Every level list has this many entries, so tPuzzleID level numbers must be 0 to 29 or the
	/// array access throws.
	/// </summary>
	private const int MAX_GAME_LEVELS = 30;

	/// <summary>
	/// Indexed first by the game type cast to int, then by level number.
	/// </summary>
	tPlayer.tGameLevelList[] m_gameList;
	
	tGameData.eChapter m_currentChapter = tGameData.eChapter.None;	// not sure if this is useful
	int m_chaptersUnlocked = 0;
	int m_itemsUnlocked = 0;
	int m_flags = 0;
	int m_puzzlesPlayed = 0;
	/// <summary>
	/// SetGameStage only ever moves this forward.
	/// </summary>
	tGameData.eGameStage m_gameStage = tGameData.eGameStage.NewGame;
	string m_mainAppLink = null;
	string m_cheatAppLink = null;
	int m_numRestarts = 0;
	bool m_bLoaded = false;
	
	public enum eFlags
	{
		Flag1 = 1,
	}

	enum eState
	{
		Init,
		Idle,
	}
	tState m_state = new tState();
	
	public bool IsLoaded()
	{
		return m_bLoaded;
	}
	
	public void Save()
	{
		SaveLocal();
	}
	
	public void SetCurrentChapter(tGameData.eChapter chap)
	{
		m_currentChapter = chap;
	}
	
	public tGameData.eChapter GetCurrentChapter()
	{
		return m_currentChapter;
	}
	
	public tGameData.eGameStage GetGameStage()
	{
		return m_gameStage;
	}

	public float GetMusicVolume()
	{
		return 0.5f;
	}

	public string GetMainAppLink()
	{
		return m_mainAppLink;
	}

	public string GetCheatAppLink()
	{
		return m_cheatAppLink;
	}

	// Singleton logic
	static tPlayer s_instance = null;
	public static tPlayer Get()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;

		// The table is built here rather than in Init so getters called before the first Update
		// find default entries instead of null.
		m_gameList = new tGameLevelList[(int)tGameData.eGameType.Max];

		for(int g = 0; g < (int)tGameData.eGameType.Max; g++)
		{
			m_gameList[g] = new tGameLevelList();
			m_gameList[g].m_gameLevelList = new tGameLevelSave[MAX_GAME_LEVELS];

			for(int l = 0; l < MAX_GAME_LEVELS; l++)
			{
				m_gameList[g].m_gameLevelList[l] = new tGameLevelSave();
			}
		}
		
		m_state.SetMain((int)eState.Init);

		DontDestroyOnLoad(gameObject);

		tLog.Log(tLog.eType.Scene, "tPlayer Ready");
	}
	
	void Start()
	{
	}
	
	void Update()
	{
		m_state.Update();
		
		switch((eState)m_state.GetMain())
		{
		case eState.Init:
			// Clear runs first so any PlayerPrefs key that is missing keeps its default, because
			// LoadLocal only overwrites per-level values whose keys exist.
			Clear();
			LoadLocal();
			m_state.SetMain((int)eState.Idle);
			break;
			
		case eState.Idle:
			break;
		}
	}
	
	/// <summary>
	/// A stored value below zero means no time yet. For example, stored -1 and time 42.5 stores
	/// 42.5 and returns true; stored 30 and time 42.5 changes nothing and returns false. Nothing is
	/// saved here.
	/// </summary>
	public bool SetBestTime(tPuzzleID ID, float time)
	{
		bool bNewTime = false;
		float curTime = m_gameList[(int)ID.m_gameType].m_gameLevelList[ID.m_levelNumber].m_bestTime;

		if(curTime < 0.0f || time < curTime)
		{
			m_gameList[(int)ID.m_gameType].m_gameLevelList[ID.m_levelNumber].m_bestTime = time;
			bNewTime = true;
		}

		return bNewTime;
	}

	public float GetBestTime(tPuzzleID ID)
	{
		return m_gameList[(int)ID.m_gameType].m_gameLevelList[ID.m_levelNumber].m_bestTime;
	}
	
	public void PuzzleUnlocked(tPuzzleID ID, bool bUnlocked)
	{
		m_gameList[(int)ID.m_gameType].m_gameLevelList[ID.m_levelNumber].m_bUnlocked = bUnlocked;
	}
	
	public bool PuzzleUnlocked(tPuzzleID ID)
	{
		return m_gameList[(int)ID.m_gameType].m_gameLevelList[ID.m_levelNumber].m_bUnlocked;
	}

	public void PuzzleTypePlayed(tGameData.eGameType puzzle, bool bPlayed)
	{
		int old = m_puzzlesPlayed;
		// One bit per game type in m_puzzlesPlayed.
		int mask = 1 << (int)puzzle;

		if(bPlayed)
		{
			m_puzzlesPlayed |= mask;
		}
		else
		{
			m_puzzlesPlayed &= ~mask;
		}

		// Writes to PlayerPrefs only when the bit actually changed.
		if(m_puzzlesPlayed != old)
		{
			SaveLocal();
		}
	}

	public bool PuzzleTypePlayed(tGameData.eGameType puzzle)
	{
		int mask = 1 << (int)puzzle;
		return((m_puzzlesPlayed & mask) != 0) ? true : false;
	}

	/// <summary>
	/// A level counts as completed when its best time is above zero, so both the -1 sentinel and a
	/// time of exactly 0 read as not completed.
	/// </summary>
	public bool PuzzleCompleted(tGameData.eGameType game, int level)
	{
		bool bCompleted = false;

		for(int i = 0; i < MAX_GAME_LEVELS; i++)
		{
			if(m_gameList[(int)game].m_gameLevelList[level].m_bestTime > 0.0f)
			{
				bCompleted = true;
			}
		}
		
		return bCompleted;
	}
	
	public void IncPuzzlePlayed(tPuzzleID ID)
	{
		// A play counts as a restart when the level was already played: the first call takes the
		// count from 0 to 1 with no restart, and the second adds one restart.
		if(m_gameList[(int)ID.m_gameType].m_gameLevelList[ID.m_levelNumber].m_totalPlayed > 0)
		{
			m_numRestarts++;
		}

		m_gameList[(int)ID.m_gameType].m_gameLevelList[ID.m_levelNumber].m_totalPlayed++;
	}
	
	public int GetNumTimesPuzzlePlayed(tPuzzleID ID)
	{
		return m_gameList[(int)ID.m_gameType].m_gameLevelList[ID.m_levelNumber].m_totalPlayed;
	}

	public int GetNumRestarts()
	{
		return m_numRestarts;
	}

	public void Clear()
	{
		for(int g = 0; g < (int)tGameData.eGameType.Max; g++)
		{
			for(int l = 0; l < MAX_GAME_LEVELS; l++)
			{
				m_gameList[g].m_gameLevelList[l].m_bUnlocked = false;
				m_gameList[g].m_gameLevelList[l].m_bestTime = -1.0f;
				m_gameList[g].m_gameLevelList[l].m_totalPlayed = 0;
			}
			// Clear also resets tGlobals' hub selection, so the tGlobals instance must exist
			// before this runs.
			tGlobals.Get().m_hubSelectedType[g] = tGameData.eGameType.None;
		}

		m_chaptersUnlocked = 0; // so far, this is the Unlock flag
		m_itemsUnlocked = 0;
		m_currentChapter = tGameData.eChapter.None;
		m_flags = 0;
		m_puzzlesPlayed = 0;
		m_gameStage = tGameData.eGameStage.NewGame;
		m_numRestarts = 0;
	}

	public void SaveLocal()
	{
		string search;
		
		for(int g = 0; g < (int)tGameData.eGameType.Max; g++)
		{
			for(int l = 0; l < MAX_GAME_LEVELS; l++)
			{
				// unlocked
				search = "G" + g.ToString("0:00") + "L" + l.ToString("0:00") + "Unlocked";
				PlayerPrefs.SetInt(search, (m_gameList[g].m_gameLevelList[l].m_bUnlocked ? 1 : 0));

				// best time
				float best = m_gameList[g].m_gameLevelList[l].m_bestTime;
				search = "G" + g.ToString("0:00") + "L" + l.ToString("0:00") + "Time";
				PlayerPrefs.SetFloat(search, best);

				// how many times played
				search = "G" + g.ToString("0:00") + "L" + l.ToString("0:00") + "Played";
				PlayerPrefs.SetInt(search, m_gameList[g].m_gameLevelList[l].m_totalPlayed);
			}
		}

		// The single values are stored under fixed keys, next to the per-level keys.
		PlayerPrefs.SetInt("Unlocked", m_chaptersUnlocked);
		PlayerPrefs.SetInt("Items", m_itemsUnlocked);
		PlayerPrefs.SetInt("Chapter", (int)m_currentChapter);
		PlayerPrefs.SetInt("Flags", m_flags);
		PlayerPrefs.SetInt("Played", m_puzzlesPlayed);
		PlayerPrefs.SetInt("GameStage", (int)m_gameStage);
		PlayerPrefs.SetString("MainAppLink", m_mainAppLink);
		PlayerPrefs.SetString("CheatAppLink", m_cheatAppLink);
		PlayerPrefs.SetInt("NumRestarts", m_numRestarts);

		PlayerPrefs.Save();
	}
	
	public void LoadLocal()
	{
		string search;
		
		for(int g = 0; g < (int)tGameData.eGameType.Max; g++)
		{
			for(int l = 0; l < MAX_GAME_LEVELS; l++)
			{
				// unlocked
				search = "G" + g.ToString("0:00") + "L" + l.ToString("0:00") + "Unlocked";
				if(PlayerPrefs.HasKey(search))
				{
					// Any nonzero stored value reads as unlocked.
					m_gameList[g].m_gameLevelList[l].m_bUnlocked = (PlayerPrefs.GetInt(search) == 0) ? false : true;
				}
				
				// best time
				search = "G" + g.ToString("0:00") + "L" + l.ToString("0:00") + "Time";
				if(PlayerPrefs.HasKey(search))
				{
					m_gameList[g].m_gameLevelList[l].m_bestTime = PlayerPrefs.GetFloat(search);
				}
				
				// how many times played
				search = "G" + g.ToString("0:00") + "L" + l.ToString("0:00") + "Played";
				if(PlayerPrefs.HasKey(search))
				{
					m_gameList[g].m_gameLevelList[l].m_totalPlayed = PlayerPrefs.GetInt(search);
				}
			}
		}

		m_chaptersUnlocked = PlayerPrefs.GetInt("Unlocked", 0);
		m_itemsUnlocked = PlayerPrefs.GetInt("Items", 0);
		// When the key is missing, -1 is cast to the chapter enum.
		m_currentChapter = (tGameData.eChapter)PlayerPrefs.GetInt("Chapter", -1);
		m_flags = PlayerPrefs.GetInt("Flags", 0);
		m_puzzlesPlayed = PlayerPrefs.GetInt("Played", 0);
		m_gameStage = (tGameData.eGameStage)PlayerPrefs.GetInt("GameStage", 0);
		m_mainAppLink = PlayerPrefs.GetString("MainAppLink", null);
		m_cheatAppLink = PlayerPrefs.GetString("CheatAppLink", null);

		// An empty stored link is turned back into null, so callers see null for "no link".
		if(m_mainAppLink == string.Empty)
		{
			m_mainAppLink = null;
		}

		if(m_cheatAppLink == string.Empty)
		{
			m_cheatAppLink = null;
		}

		m_numRestarts = PlayerPrefs.GetInt("NumRestarts", 0);
		
		// Just loaded, can be called again to refresh
		m_bLoaded = true;
	}
	
	/// <summary>
	/// Flags are bits of m_flags, and PlayerPrefs is written only when the bit changes.
	/// </summary>
	public void SetFlag(eFlags flag, bool bSet)
	{
		int old = m_flags;

		if(bSet)
		{
			m_flags |= (int)flag;
		}
		else
		{
			m_flags &= ~((int)flag);
		}

		if(m_flags != old)
		{
			SaveLocal();
		}
	}

	public bool GetFlag(eFlags flag)
	{
		return ((m_flags & (int)flag) == 0) ? false : true;
	}

	/// <summary>
	/// Returns true only when this call newly set the chapter's bit. The change is not saved here.
	/// </summary>
	public bool UnlockChapter(tGameData.eChapter chapter)
	{
		int old = m_chaptersUnlocked;
		m_chaptersUnlocked |= (1 << (int)chapter);
		return (m_chaptersUnlocked == old) ? false : true;
	}

	public bool IsChapterUnlocked(tGameData.eChapter chapter)
	{
		return(((m_chaptersUnlocked & (1 << ((int)chapter))) == 0) ? false : true);
	}
	
	/// <summary>
	/// The integer comparison means a stage equal to or below the current one is refused and
	/// returns false.
	/// </summary>
	public bool SetGameStage(tGameData.eGameStage stage)
	{
		if((int)m_gameStage < (int)stage)
		{
			m_gameStage = stage;
			return true;
		}
		return false;
	}

	/// <summary>
	/// True only when the item is not yet awarded and every puzzle in the chapter has a best time
	/// of zero or more. A chapter with no puzzles and no award returns true.
	/// </summary>
	public bool ShouldAwardItem(tGameData.eChapter chapter)
	{
		bool bShould = false;

		if (!ItemAwarded(chapter))
		{
			bShould = true;
			int maxPuzz = tGameData.Get().GetNumPuzzlesInChapter(chapter);
			for (int i = 0; i < maxPuzz; i++)
			{
				tPuzzleID id = tGameData.Get().GetPuzzleID(chapter, i);
				if (GetBestTime(id) < 0)
				{
					bShould = false;
				}
			}
		}

		return bShould;
	}

	/// <summary>
	/// Sets the chapter's bit in the item mask without saving.
	/// </summary>
	public void AwardItem(tGameData.eChapter chapter)
	{
		m_itemsUnlocked |= (1 << (int)chapter);
	}

	public bool ItemAwarded(tGameData.eChapter chapter)
	{
		return(((m_itemsUnlocked & (1 << ((int)chapter))) == 0) ? false : true);
	}

	public void SetAppLinks(string mainAppLink, string cheatAppLink)
	{
		m_mainAppLink = mainAppLink;
		m_cheatAppLink = cheatAppLink;

		SaveLocal();
	}

	// Container structs
	class tGameLevelSave
	{
		public bool m_bUnlocked = false;
		
		public int m_totalPlayed = 0;
		/// <summary>
		/// The -1 sentinel is checked by SetBestTime, PuzzleCompleted and ShouldAwardItem.
		/// </summary>
		public float m_bestTime = -1.0f;		// -1.0 means not completed
	}
	
	class tGameLevelList
	{
		public tGameLevelSave[] m_gameLevelList;
	}
}
