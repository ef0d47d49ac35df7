/*
 * Pauses the game through tGlobals while open and unpauses it on every close. In menu mode it
 * shows resume, restart and quit. In help mode it shows tGameControl's help template and its pages
 * one at a time with a Next button, closing after the last page, or at once when there is no help
 * template.
 */
using UnityEngine;

// Pause menu (resume, restart, quit) or, opened with help, the game's help pages
public class tPauseMenu : MonoBehaviour
{
	private static tPauseMenu s_instance = null;

	public GameObject m_menuButtons;
	public GameObject m_nextButton;

	private int m_helpPage = -1;

	public static tPauseMenu Get()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
		gameObject.SetActiveRecursively(false);
	}

	public void Open(bool bHelp)
	{
		tGlobals.Get().GamePaused(true);
		gameObject.SetActiveRecursively(true);
		m_menuButtons.SetActiveRecursively(!bHelp);
		m_nextButton.SetActiveRecursively(bHelp);
		m_helpPage = -1;
		if (bHelp)
		{
			ShowHelpPage(0);
		}
	}

	// Shows one help page, or closes the menu past the last
	private void ShowHelpPage(int page)
	{
		tGameControl control = tGameControl.Get();
		// With an empty page array, opening help closes straight away and unpauses, because page 0
		// is already past the end.
		if (control.m_helpTemplate == null || page >= control.m_helpPages.Length)
		{
			Close();
			return;
		}
		m_helpPage = page;
		control.m_helpTemplate.SetActiveRecursively(true);
		for (int i = 0; i < control.m_helpPages.Length; i++)
		{
			control.m_helpPages[i].SetActiveRecursively(i == page);
		}
	}

	private void Close()
	{
		if (tGameControl.Get().m_helpTemplate != null)
		{
			tGameControl.Get().m_helpTemplate.SetActiveRecursively(false);
		}
		gameObject.SetActiveRecursively(false);
		tGlobals.Get().GamePaused(false);
	}

	void OnResumeClicked(tButton button)
	{
		Close();
	}

	void OnRestartClicked(tButton button)
	{
		// Closes first, so the game is unpaused and the help template hidden before the level
		// restarts.
		Close();
		tGameControl.Get().RestartLevel();
	}

	void OnQuitClicked(tButton button)
	{
		Close();
		tGameControl.Get().QuitToMapScreen();
	}

	void OnHelpNextClicked(tButton button)
	{
		ShowHelpPage(m_helpPage + 1);
	}
}
