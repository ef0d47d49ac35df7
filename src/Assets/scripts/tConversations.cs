/*
 * Loads conversations from a text asset into a list that other code looks up by id through the
 * singleton. Start parses the whole file once, so GetConversation finds nothing until Start has
 * run.
 */
using UnityEngine;
using System.Collections.Generic;


public class tLine
{
	public string m_talker;
	public string m_sentence;
}

public class tConversation
{
	public string				m_id;
	public List<tLine>			m_lines = new List<tLine>();
}

public class tConversations : MonoBehaviour 
{
	public TextAsset	m_conversationsFile;

	private static tConversations s_instance = null;
	
	private List<tConversation>	m_conversations = new List<tConversation>();
	
	void Awake () 
	{
		s_instance = this; // there can be only one!
		DontDestroyOnLoad(gameObject);
		tLog.Log(tLog.eType.Scene, "tConversations Ready");
	}
	
	void Start()
	{
		string str = m_conversationsFile.text.Replace("\r", string.Empty);
		string[] lines = str.Split('\n');
		
		tConversation currentConversation = null;
		
		// each line is two bits
		for(int i=0;i<lines.Length;i++)
		{
			// Splitting at the first comma only lets sentences contain commas; lines with no comma
			// are skipped.
			string[] items = lines[i].Split(new char[] { ',' }, 2);
			if ( items.Length == 2 )
			{
				if ( items[0].ToLower() == "conversation" )
				{
					currentConversation = new tConversation();
					currentConversation.m_id = items[1].ToLower();
					
					m_conversations.Add(currentConversation);
				}
				else if ( currentConversation != null )
				{
					// Reached only after a header, so rows before the first conversation header
					// are dropped.
					tLine	line = new tLine();
					line.m_talker = items[0].ToLower();
					line.m_sentence = items[1];
				
					currentConversation.m_lines.Add(line);
				}
			}
		}
		
	}
	
	public static tConversations Get()
	{
		return s_instance;
	}
	

	public tConversation GetConversation(string id)
	{
		// Ids are stored lowercased and compared exactly, so callers must pass lowercase; with
		// duplicate ids the first one wins.
		for ( int i = 0; i < m_conversations.Count; i++ )
		{
			if ( m_conversations[i].m_id == id )
			{
				return m_conversations[i];
			}
		}
		return null;
	}
}
