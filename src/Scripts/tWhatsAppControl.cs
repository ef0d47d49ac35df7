/*
 * Shows a conversation as chat bubbles in a panel that scales up from nothing and back down.
 * PlayConversation sets the conversation, and the Closed state sees it and opens the panel. The
 * first frame of Open plays a sound and shows the first line. Each mouse click shows the next
 * line; after the last, the conversation is cleared and the panel closes.
 */
using UnityEngine;

public class tWhatsAppControl : MonoBehaviour 
{
	enum eState
	{
		Init,
		Closing,
		Closed,
		Opening,
		Open
	}
	
	tState m_state = new tState();
	tConversation m_conversation = null;
	int m_line;
	
	public tWhatsAppBubble[] m_bubbles;
	
	static tWhatsAppControl s_instance = null;
	
	public static tWhatsAppControl Get()
	{
		return s_instance;
	}
	
	void Awake()
	{
		s_instance = this;
	}
	
	public void PlayConversation(string id)
	{
		m_conversation = tConversations.Get().GetConversation(id);
		m_line = 0;
	}
	
	public bool IsOpen()
	{
		return (m_state.GetMain() == (int)eState.Open);
	}
	
	public bool IsClosed()
	{
		return (m_state.GetMain() == (int)eState.Closed);
	}
	
	void HideBubbles()
	{
		for (int i = 0; i < m_bubbles.Length; i++)
		{
			m_bubbles[i].gameObject.SetActiveRecursively(false);
		}
	}
	
	void ShowLine()
	{
		// A new page of bubbles once they are all used.
		int bubble = m_line % m_bubbles.Length;
		if (bubble == 0)
		{
			HideBubbles();
		}
		tLine line = m_conversation.m_lines[m_line];
		m_bubbles[bubble].gameObject.SetActiveRecursively(true);
		m_bubbles[bubble].m_textMesh.SetString(line.m_talker + ": " + line.m_sentence);
	}
	
	void Update() 
	{
		m_state.Update();
		
		switch ((eState)m_state.GetMain())
		{
			case eState.Init:
				m_state.SetMain((int)eState.Closed);
				break;
			
			case eState.Closing:
			case eState.Opening:
			{
				float value = tUtils.OpenAmount(m_state, (int)eState.Opening, (int)eState.Open, (int)eState.Closed);
				transform.localScale = new Vector3(value, value, value);
				break;
			}
			
			case eState.Closed:
				// Hides the bubbles only on the first frame spent in Closed.
				if (m_state.GetSub() == 0)
				{
					transform.localScale = Vector3.zero;
					HideBubbles();
					m_state.IncSub();
				}
				if (m_conversation != null)
				{
					m_state.SetMain((int)eState.Opening);
				}
				break;
	
			case eState.Open:
				switch (m_state.GetSub())
				{
					case 0:
						transform.localScale = Vector3.one;
						tSound.Get().PlayLevelSFX(tLevelSound.eSfx.WhatsAppNotify, tSound.Priority.Med);
						ShowLine();
						m_state.IncSub();
						break;
					
					case 1:
						if (tButtonManager.Get().IsMouseClicked())
						{
							m_line++;
							if (m_line < m_conversation.m_lines.Count)
							{
								tSound.Get().PlayLevelSFX(tLevelSound.eSfx.WhatsAppNext, tSound.Priority.Med);
								ShowLine();
							}
							else
							{
								tSound.Get().PlayLevelSFX(tLevelSound.eSfx.WhatsAppClose, tSound.Priority.Med);
								// Clearing the conversation stops the Closed state from reopening
								// the panel.
								m_conversation = null;
								m_state.SetMain((int)eState.Closing);
							}
						}
						break;
				}
				break;
		}
	}
}
