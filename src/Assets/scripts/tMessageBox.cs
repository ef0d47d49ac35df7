/*
 * Shows a title and message with either an Ok button or Yes and No buttons, and records which one
 * was clicked. Callers Open it, poll GetResult until it leaves None, then Close it. Open clears
 * the last result, so an earlier click is not read again.
 */
using UnityEngine;

// Message box with an Ok button or Yes (left) and No (right) buttons
public class tMessageBox : MonoBehaviour
{
	public enum eType
	{
		Ok,
		YesNo
	}

	public enum eButtonID
	{
		None,
		Left,
		Right,
		Yes = Left,
		No = Right
	}

	private static tMessageBox s_instance = null;

	public tWideText m_title;
	public tWideText m_message;
	public GameObject m_okButton;
	public GameObject m_yesButton;
	public GameObject m_noButton;

	private eButtonID m_result = eButtonID.None;

	public static tMessageBox Get()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
		Close();
	}

	public void Open(eType type, string title, string message)
	{
		m_result = eButtonID.None;
		gameObject.SetActiveRecursively(true);
		m_okButton.SetActiveRecursively(type == eType.Ok);
		m_yesButton.SetActiveRecursively(type == eType.YesNo);
		m_noButton.SetActiveRecursively(type == eType.YesNo);
		m_title.SetString(title);
		m_message.SetString(message);
	}

	public void Close()
	{
		gameObject.SetActiveRecursively(false);
	}

	public eButtonID GetResult()
	{
		return m_result;
	}

	void OnOkClicked(tButton button)
	{
		// Ok is stored as the left button, so it reads the same as Yes.
		m_result = eButtonID.Left;
	}

	void OnYesClicked(tButton button)
	{
		m_result = eButtonID.Yes;
	}

	void OnNoClicked(tButton button)
	{
		m_result = eButtonID.No;
	}
}
