/*
 * Shows the award for one chapter, hides the rest, and records the OK click for callers to poll
 * with GetResult before calling Close. Open clears the last result. A chapter outside the array
 * shows no award.
 */
using UnityEngine;

public class tAwardBox : MonoBehaviour 
{
	public enum eButtonID
	{
		None,
		OK
	}
	
	public GameObject[] m_awards;
	
	eButtonID m_result = eButtonID.None;
	
	static tAwardBox s_instance = null;
	
	public static tAwardBox Get()
	{
		return s_instance;
	}
	
	void Awake()
	{
		s_instance = this;
		gameObject.SetActiveRecursively(false);
	}
	
	public void Open(int chapter)
	{
		gameObject.SetActiveRecursively(true);
		for (int i = 0; i < m_awards.Length; i++)
		{
			m_awards[i].SetActiveRecursively(i == chapter);
		}
		m_result = eButtonID.None;
	}
	
	public void Close()
	{
		gameObject.SetActiveRecursively(false);
	}
	
	public eButtonID GetResult()
	{
		return m_result;
	}
	
	void OnAwardOKClicked(tButton button)
	{
		m_result = eButtonID.OK;
	}
}
