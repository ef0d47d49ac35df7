using System;
using UnityEngine;


// Edit Box - handles the text entry mechanism for UnityTouch and iPhone text view entry
//
public class tEditBox : MonoBehaviour
{
	public enum eKeyboardType
	{
		Email,
		Name,
		Password
	}
	
	private string m_inputString = string.Empty;
	private tButton m_editingButton;
	private eKeyboardType m_keyboardType = eKeyboardType.Name;
	private TouchScreenKeyboard m_keyboard;
	private bool m_bKeyboardActive;

	private tState m_state = new tState();
	private enum eState
	{
		Init,
		Idle,
		Editing,
	}

	public string GetInputString() { return m_inputString; }
	public void SetInputString( string str) { m_inputString = str; }
	
	public bool IsEditing() { return m_state.GetMain() == (int)eState.Editing; }

	private static tEditBox s_instance;
	public static tEditBox Get() { return s_instance; }

	void Awake()
	{
		s_instance = this;
		DontDestroyOnLoad( gameObject);
		tLog.Log( tLog.eType.Scene, "tEditBox Ready");
	}
	
	void Update()
	{
		m_state.Update();

		switch( (eState)m_state.GetMain())
		{
		case eState.Init:
			m_state.SetMain((int)eState.Idle);
			break;

		case eState.Idle:
			break;

		case eState.Editing:
			// Mobile reads the whole text from the native keyboard each frame. Other platforms
			// build it from Input.inputString.
			if( Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.Android)
			{
				if( m_keyboard != null)
				{
					// NOTE: iPhone edit mechanism is quite complex
					// In this version though we'll keep it very simple, i.e. each callback triggers
					// if 'Tell me when you are done' is not used, then 'DONE' on the kb will show nl
					// This 'nl' will be added to the editable text and will have be removed on String compare
					// if Text Done is setup, then a DONE button will trigger and TouchKeyboard.done will be true
					//
					m_inputString = m_keyboard.text;

					SetDisplayString();

					// Any mouse or touch press while the native keyboard is open ends editing,
					// including a tap on the field itself.
					if( Input.GetMouseButton(0) || m_keyboard.done)
					{
						StopEdit();							// iOS keyboard has been closed by clicking outside or done
					}
				}
			}
			else
			{
				// Only support normal text - no shift/control key combos
				//
				if( m_bKeyboardActive)
				{
					string inputString = Input.inputString;

					for( int i = 0; i < inputString.Length; i++)
					{
						// This is a bit rough but works ok
						//
						char c = inputString[i];

						// Check for Backspace
						//
						if( c == 0x8)
						{
							if( m_inputString.Length > 0)
							{
								m_inputString = m_inputString.Substring( 0, m_inputString.Length - 1);
							}
						}
						else if( c == '\n' || c == '\r')
						{
							StopEdit();
						}
						else
						{
							m_inputString += c;
						}
					}

					// Show the cursor when using multi-line editing and show the string in editing state
					//
					if( m_editingButton)
					{
						// Blinks every 0.1 seconds: at 0.25 s t is 2 and no cursor shows; at 0.35
						// s t is 3 and "|" shows.
						int	t = (int)(m_state.GetTime() * 10.0f);

						if( (t & 1) == 0)
						{
							SetDisplayString();
						}
						else
						{
							SetDisplayString( "|");
						}
					}

					if( !m_bKeyboardActive)
					{
						m_editingButton = null;
					}
				}
			}

			break;
		}
	}

	// Start editing a button, call from button on clicked from character button form
	//
	public void StartEdit( tButton button, string startStr, eKeyboardType kbType)
	{
		// Ends any current edit first, so the previous button gets its final text and the state
		// returns to Idle.
		StopEdit();						// If we're editing something - nail it down first

		// The setup below runs only from Idle. Before the first Update moves Init to Idle it is
		// skipped, though the state still becomes Editing.
		if( m_state.GetMain() == (int)eState.Idle)
		{
			m_inputString = startStr;
			m_keyboardType = kbType;

			if( Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.Android)
			{
				TouchScreenKeyboardType touchKeyboardType =
					kbType == eKeyboardType.Email ? TouchScreenKeyboardType.EmailAddress : TouchScreenKeyboardType.NamePhonePad;

				bool bPassWord = kbType == eKeyboardType.Password;

				// NOTE : The iOS keyboard and how it interacts with what the user sees is actually quite complex
				//
				m_keyboard = TouchScreenKeyboard.Open( m_inputString, touchKeyboardType, false, false, bPassWord, false, "");
			}
			else
			{
				m_bKeyboardActive = true;
			}
		}

		m_editingButton = button;
		SetDisplayString();

		m_state.SetMain( (int)eState.Editing);
	}
	
	// Stop editing on button click or iPad keyboard hide
	//
	public void StopEdit()
	{
		if( m_editingButton != null)
		{
			if( Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.Android)
			{
				m_inputString = m_keyboard.text;
				SetDisplayString();

				m_keyboard.active = false;
				m_keyboard = null;
			}
			else
			{
				// Turn off the keyboard
				m_bKeyboardActive = false;

				SetDisplayString();
			}

			m_editingButton = null;

			m_state.SetMain( (int)eState.Idle);
		}
	}

	private void SetDisplayString( string cursor = "")
	{
		string displayStr = m_inputString;

		// Shows one '*' per character. The cursor is appended after masking, so it stays visible.
		if( m_keyboardType == eKeyboardType.Password)
		{
			int numCharacters = displayStr.Length;

			displayStr = string.Empty;

			for( int i = 0; i < numCharacters; i++)
			{
				displayStr += "*";
			}
		}

		// Requires m_editingButton to be set.
		m_editingButton.m_textMesh.SetString( displayStr + cursor);
	}
}
