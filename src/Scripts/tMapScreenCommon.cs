/*
 * Runs the hub layer that is loaded alongside a chapter map scene, reached through a singleton set
 * in Awake. Init loads a default chapter map if none exists, removes this scene's cameras, sets up
 * the chapter title and buttons, fades in and enters Open. Open's first sub step checks pending
 * work in priority order: a Facebook post offer, a conversation, a comic, then an item award. Only
 * when none is pending does it open the selection panels. Those states return to Open, where the
 * check repeats. Button callbacks choose a chapter, puzzle or scene and switch to a loading state
 * that fades out before loading.
 */
using UnityEngine;

public class tMapScreenCommon : MonoBehaviour 
{
	enum eState
	{
		Init,
		Idle,
		Open,
		FacebookPost,
		Comms,
		Award,
		LoadComic,
		LoadChapter,
		LoadPuzzle,
		LoadScene
	}
	
	tState m_state = new tState();
	/// <summary>
	/// Set by OnChapterButtonClicked and read in LoadChapter only once the fade has finished.
	/// </summary>
	tGameData.eChapter m_chapterToLoad = tGameData.eChapter.None;
	
	public Camera m_mapScreen2DCamera;
	public Camera m_mapScreen3DCamera;
	public tWideText m_areaNameObj;
			
	public tMapLine[] m_mapLines;
	
	public GameObject[] m_hubHelpers;
	
	/// <summary>
	/// Consumed by LoadScene, so it must be assigned before switching to that state.
	/// </summary>
	string m_sceneToLoad;

	/// <summary>
	/// Set by PostCompleteHandler and polled in FacebookPost sub step 2 on iOS and Android.
	/// </summary>
	bool m_bFacebookPostFinished;
	bool m_bShownHelper;
			
	static tMapScreenCommon s_instance = null;
	
	public static tMapScreenCommon Get()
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
	}
	
	// Update is called once per frame
	void Update() 
	{
		m_state.Update();
	
		switch ((eState)m_state.GetMain())
		{
			case eState.Init:
				if (tCommonControl.Get() == null)
				{
					tLog.Log(tLog.eType.Error, "No common control in this scene");
				}
				else
				{
					if (tCommonControl.Get().CommonSceneReady())
					{
						tLocalization.Get().InitTextMeshes(gameObject);
						
						// When the hub is entered without a map, the LiftShaft map is requested
						// and made the current chapter. SetupScene and the move to Open below wait
						// until a map has registered itself; until then this branch runs again
						// every frame.
						if (tMapScreen.Get() == null)
						{
							Application.LoadLevelAdditive(tGameData.Get().GetMapSceneName(tGameData.eChapter.LiftShaft));
							
							tPlayer.Get().SetCurrentChapter(tGameData.eChapter.LiftShaft);
						}
						
						// Destroy this 2D camera because it's rendering an unnecessary skybox, poor old Unity
						if (m_mapScreen2DCamera != null)
						{
							Destroy(m_mapScreen2DCamera.gameObject);
						}
						// Make sure the 3D camera is disabled, instead of enabled but rendering to the screen out of the way with gui invisible
						if (m_mapScreen3DCamera != null)
						{
							m_mapScreen3DCamera.gameObject.active = false;
							Destroy(m_mapScreen3DCamera.gameObject);
						}
						
						if (tMapScreen.Get() != null)
						{
							SetupScene();
							
							// All helpers start hidden.
							for (int i = 0; i < m_hubHelpers.Length; i++)
							{
								ShowHelper(i, false);
							}
							
							tFade.Get().FadeIn();
							
							m_state.SetMain((int)eState.Open);
						}
					}
				}
				break;
			
			case eState.Open:
				switch (m_state.GetSub())
				{
					case 0:
						// Update game stage.
						tGameData.Get().UpdateGameStage();
						
						// Lines stay hidden while an overlay or a reload may take over the screen.
						ShowMapLines(false);
						
						if (tGameData.Get().m_facebookPost != -1)
						{
							m_state.SetMain((int)eState.FacebookPost);
						}
						else
						if (tGameData.Get().m_commsToPlay != null)
						{
							m_state.SetMain((int)eState.Comms);
						}
						else
						if (tGameData.Get().m_comicToPlay != -1)
						{
							m_state.SetMain((int)eState.LoadComic);
						}
						else if (tPlayer.Get().ShouldAwardItem(tPlayer.Get().GetCurrentChapter()))
						{
							m_state.SetMain((int)eState.Award);
						}
						else
						{
							// Show/hide borders, must be after common control scene has been loaded and initialized.
							tBorder.Get().SetTopBorder(0.0f, false);
							tBorder.Get().SetBottomBorder(0.0f, false);
	
							tLevelTypeSelection.Get().Open();
							tLevelSelectControl.Get().Open();		
							tBlueprintControl.Get().Open();
							
							for (int i = 0; i < m_hubHelpers.Length; i++)
							{
								ShowHelper(i, false);
							}
							
							// Resets the state clock so the 3-second helper delay in sub step 1
							// counts from when the panels opened.
							m_state.SetTime(0.0f);
							m_bShownHelper = false;
							
							m_state.IncSub();
						}
						break;
					
					case 1:
						// Helpers are considered once, more than 3 s after the panels open and
						// only in the LiftShaft chapter. Both may show together. m_bShownHelper
						// stops the check even when neither condition matched.
						if (!m_bShownHelper && 
							(tPlayer.Get().GetCurrentChapter() == tGameData.eChapter.LiftShaft) && 
							(m_state.GetTime() > 3.0f))
						{
							// If player has not played a puzzle yet, show the play helper.
							if (tPlayer.Get().GetGameStage() == tGameData.eGameStage.FirstPuzzle)
							{
								ShowHelper(0, true);
							}
							
							// If Laser Quest has been played, but no Down To The Wire, show the switch helper.
							if (tPlayer.Get().PuzzleTypePlayed(tGameData.eGameType.LaserQuest) && !tPlayer.Get().PuzzleTypePlayed(tGameData.eGameType.DownToTheWire))
							{
								ShowHelper(1, true);
							}
							
							m_bShownHelper = true;
						}
						
						// The Escape key takes the same path as the back button, loading MainMenu.
						if (Input.GetKeyDown(KeyCode.Escape))
						{
							OnBackButtonClicked();
						}
						break;
				}
				break;
			
			case eState.Comms:
				switch (m_state.GetSub())
				{
					case 0:
						// Close the blue print.
						tBlueprintControl.Get().Close();
						m_state.IncSub();
						break;
					
					case 1:
						// Wait for blueprint to close then play conversation.
						if (tBlueprintControl.Get().IsClosed())
						{
							tWhatsAppControl.Get().PlayConversation(tGameData.Get().m_commsToPlay);
							m_state.IncSub();
						}
						break;
				
					case 2:
						// Wait for conversation to open.
						if (tWhatsAppControl.Get().IsOpen())
						{
							m_state.IncSub();
						}
						break;
				
					case 3:
						if (tWhatsAppControl.Get().IsClosed())
						{
							m_state.SetMain((int)eState.Open);
						}
						break;
				}								
				break;
			
			case eState.Award:
				switch (m_state.GetSub())
				{
					case 0:
						// The current chapter, cast to int, selects what the award box shows.
						tAwardBox.Get().Open((int)tPlayer.Get().GetCurrentChapter());
						m_state.IncSub();
						break;
					
					case 1:
						// Any button result is accepted; the item is awarded and the Gallery loads
						// whichever button was pressed.
						if (tAwardBox.Get().GetResult() != tAwardBox.eButtonID.None)
						{
							tAwardBox.Get().Close();
							
							tPlayer.Get().AwardItem(tPlayer.Get().GetCurrentChapter());
							
							m_sceneToLoad = "Gallery";
							m_state.SetMain((int)eState.LoadScene);
						}
						break;
				}
				break;
			
			case eState.FacebookPost:
				switch (m_state.GetSub())
				{
					case 0:
					{
						// The key is built from the post number; for example, post 3 gives
						// "fb_mess_3".
						string message = tLocalization.Get().GetLocalizedString("fb_mess_"+tGameData.Get().m_facebookPost);
						tMessageBox.Get().Open(tMessageBox.eType.YesNo, "Post to Facebook?", message);
						m_state.IncSub();
						break;
					}
					
					case 1:
						if (tMessageBox.Get().GetResult() != tMessageBox.eButtonID.None)
						{
							tMessageBox.Get().Close();
							
							if (tMessageBox.Get().GetResult() == tMessageBox.eButtonID.Yes)
							{
								string pictureName = string.Empty;
								
								// Values 6 and 7 pick fixed pictures. Any other value is cast to a
								// chapter, and that chapter's map name is used. The texture is
								// loaded from Resources under "facebook/".
								if (tGameData.Get().m_facebookPost == 6)
								{
									pictureName = "story_complete";
								}
								else
								if (tGameData.Get().m_facebookPost == 7)
								{
									pictureName = "game_complete";
								}
								else
								{
									tGameData.eChapter chapter = (tGameData.eChapter)tGameData.Get().m_facebookPost;
									pictureName = tGameData.Get().GetMapName(chapter);
								}
								
								Texture2D texture = (Texture2D)Resources.Load("facebook/"+pictureName);
								byte[] picResourceData = texture.EncodeToPNG();
								
								string message = tLocalization.Get().GetLocalizedString("fb_mess_"+tGameData.Get().m_facebookPost);
								
								// The pause flags and m_bFacebookPostFinished are reset before
								// PostImage, so a callback or a pause that happens during the call
								// is still seen by sub step 2.
								tGlobals.Get().ResetPauseUnpauseFlags();
								
								m_bFacebookPostFinished = false;
								m_state.IncSub();
								tFacebook.Get().PostImage(picResourceData, message, PostCompleteHandler);
							}
							else
							{
								m_state.SetMain((int)eState.Open);
							}
						}
						break;
					
					case 2:
						// Pause only platforms.
						if ((Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.Android))
						{
							if (m_bFacebookPostFinished || tGlobals.Get().HasPausedAndUnpaused() || m_state.GetTime() > 3.0f)
							{
								m_state.IncSub();
							}
						}
						else
						{
							// No pausing platforms.
							m_state.SetMain((int)eState.Open);
						}
						break;
					
					case 3:
						// Save game.
						tPlayer.Get().Save();
						m_state.SetMain((int)eState.Open);
						break;
				}
				break;
			
			case eState.LoadComic:
				switch (m_state.GetSub())
				{					
					case 0:
						tSound.Get().FadeOutMusic(0.5f);
						tFade.Get().FadeOut();
						m_state.IncSub();
						break;
						
					case 1:
						if (tFade.Get().FadeFinished())
						{
							Application.LoadLevel("ComicScene");
							// Moves to a sub step with no case, so nothing repeats until the new
							// scene replaces this one.
							m_state.IncSub();
						}
						break;
					}
				break;
			
			case eState.LoadChapter:
				switch (m_state.GetSub())
				{
					case 0:
						tSound.Get().FadeOutMusic(1.0f);
						tLevelSelectControl.Get().Close();
						tLevelTypeSelection.Get().Close();
						tBlueprintControl.Get().Close();
						m_state.IncSub();
						break;
					
					case 1:
						// The fade starts only after all three panels report closed.
						if (tLevelSelectControl.Get().IsClosed() && 
							tBlueprintControl.Get().IsClosed() && 
							tLevelTypeSelection.Get().IsClosed())
						{
							tFade.Get().FadeOut("loading");
							m_state.IncSub();
						}
						break;
					
					case 2:
						if (tFade.Get().FadeFinished())
						{
							// The current chapter is changed only once the fade has finished, just
							// before LoadMapScreen is called.
							tPlayer.Get().SetCurrentChapter(m_chapterToLoad);
							tGlobals.Get().LoadMapScreen();
							m_state.IncSub();
						}
						break;
				}
				break;
			
			case eState.LoadPuzzle:
				switch (m_state.GetSub())
				{
					case 0:
						// Fade out the music over half a second.
						tSound.Get().FadeOutMusic(0.5f);
						// Black fade, "LOADING" text.
						tFade.Get().FadeOut("loading");
						// Go to next state.
						m_state.IncSub();
						break;
				
					case 1:
						if (tFade.Get().FadeFinished())
						{
							Application.LoadLevel(tGameData.Get().GetGameSceneName(tGlobals.Get().m_gameType));
							m_state.IncSub();
						}
						break;
				}
				break;
			
			case eState.LoadScene:
				switch (m_state.GetSub())
				{
					case 0:
						// Fade out the music over half a second.
						tSound.Get().FadeOutMusic(0.5f);
						// White fade.
						tFade.Get().FadeOut();
						// Go to next state.
						m_state.IncSub();
						break;
				
					case 1:						
						if (tFade.Get().FadeFinished())
						{
							Application.LoadLevel(m_sceneToLoad);
							// Do nothing now, scene has changed.
							m_state.IncSub();
						}
						break;
				}
				break;
		}
	}
	
	/// <summary>
	/// Ignores the error and result, and only marks the post as finished for sub step 2.
	/// </summary>
	void PostCompleteHandler(string error, object result)
	{
		tLog.Log("MSC PostCompleteHandler");
		m_bFacebookPostFinished = true;
	}
	
	public void ShowHelper(int helper, bool bShow)
	{
		// The helper index must be within m_hubHelpers.
		m_hubHelpers[helper].SetActiveRecursively(bShow);
	}
	
	void SetupScene()
	{
		tGameData.eChapter chapter = tPlayer.Get().GetCurrentChapter();
		
		// Set this chapter title.
		string locString = "area" + ((int)(chapter+1)) + "_name";
		m_areaNameObj.SetString(tLocalization.Get().GetLocalizedString(locString));
		
		tLevelTypeSelection.Get().SetupChapter();

		tButtonManager.Get().Initialise();
	}
	
	void OnChapterButtonClicked(tButton button)
	{
		tGameData.eChapter chapter = (tGameData.eChapter)button.m_ID;
		
		// Do nothing if the currently loaded chapter was clicked.
		if (chapter != tPlayer.Get().GetCurrentChapter() && m_state.GetMain() == (int)eState.Open)
		{
			// Deactivate lines, causes a line glitch if we don't.
			ShowMapLines(false);
			
			m_chapterToLoad = chapter;
			m_state.SetMain((int)eState.LoadChapter);
		}
	}
	
	void OnLevelButtonClicked(tButton button)
	{
		tLevelButton levelButton = button.GetComponent<tLevelButton> ();
		if (levelButton != null)
		{
			tPuzzleID puzzleID = levelButton.GetPuzzleID();
	
			// Locked puzzles are ignored. For unlocked ones, these globals tell the game scene
			// which puzzle to run and that editing is off.
			if (tPlayer.Get().PuzzleUnlocked(puzzleID))
			{
				tGlobals.Get().m_gameType = puzzleID.m_gameType;
				tGlobals.Get().m_levelNum = puzzleID.m_levelNumber;
				tGlobals.Get().m_bGetEditingFlagFromGlobals = true;
				tGlobals.Get().m_bEditing = false;
				
				m_state.SetMain((int)eState.LoadPuzzle);
			}
		}
	}
	
	void OnGalleryClicked()
	{
		m_sceneToLoad = "Gallery";
		m_state.SetMain((int)eState.LoadScene);		
	}
	
	void OnBackButtonClicked()
	{
		m_sceneToLoad = "MainMenu";
		m_state.SetMain((int)eState.LoadScene);
	}
	
	public void ShowMapLines(bool bShow)
	{
		if (bShow)
		{
			tGameData.eGameType selectedPuzzleType = tLevelSelectControl.Get().GetSelectedPuzzleType();
			// Update line positions
			GameObject typeButton = tLevelTypeSelection.Get().m_buttons[(int)selectedPuzzleType].gameObject;			
			
			GameObject typeButtonEnd;
			
			if (typeButton.transform.position.x < 0.0f)
			{
				typeButtonEnd = tLevelSelectControl.Get().m_lineEndObj[0];
			}
			else
			{
				typeButtonEnd = tLevelSelectControl.Get().m_lineEndObj[1];
			}
			
			m_mapLines[0].SetUp(typeButtonEnd, false, typeButton, false, true);
			m_mapLines[1].SetUp(typeButton, false, tMapScreen.Get().m_markers.GetMarker(selectedPuzzleType), true, false);
		}
		
		m_mapLines[0].Show(bShow);				
		m_mapLines[1].Show(bShow);				
	}
}
