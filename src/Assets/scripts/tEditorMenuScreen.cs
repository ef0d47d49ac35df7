/*
 * Writes the edited puzzle's text to a file and reports the outcome in the shared message box. A
 * save click opens an error box when tGameControl gives no text. Otherwise it writes the text to
 * the editor root path plus the level's data path with ".txt" added. Either way the state turns to
 * Message, where Update waits for any button result, then closes the box and returns to Idle.
 */
using System.IO;
using UnityEngine;

// Editor menu, loaded above a puzzle being edited: saves the level file
public class tEditorMenuScreen : MonoBehaviour
{
	private enum eState
	{
		Idle,
		Message
	}

	private static tEditorMenuScreen s_instance = null;

	public GameObject m_editButtons;
	public string m_errorMessage = string.Empty;

	private tState m_state = new tState();

	public static tEditorMenuScreen Get()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
		m_editButtons.SetActiveRecursively(false);
	}

	public void SwitchToGameEditMode()
	{
		m_editButtons.SetActiveRecursively(true);
	}

	void Update()
	{
		m_state.Update();

		switch ((eState)m_state.GetMain())
		{
			case eState.Idle:
				break;

			case eState.Message:
				if (tMessageBox.Get().GetResult() != tMessageBox.eButtonID.None)
				{
					tMessageBox.Get().Close();
					m_state.SetMain((int)eState.Idle);
				}
				break;
		}
	}

	void OnSaveClicked(tButton button)
	{
		m_errorMessage = "Nothing to save";
		string buffer = tGameControl.Get().CreateSaveBuffer();
		if (buffer == null)
		{
			tMessageBox.Get().Open(tMessageBox.eType.Ok, "ERROR!", m_errorMessage);
		}
		else
		{
			string path = tGlobals.Get().m_editorRootPath + tGameControl.Get().GetLevelDataFullPath() + ".txt";
			// Makes any missing folders on the path first, since File.WriteAllText throws when the
			// target folder does not exist.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, buffer);
			tMessageBox.Get().Open(tMessageBox.eType.Ok, "SAVED", path);
		}
		m_state.SetMain((int)eState.Message);
	}
}
