/*
 * Tracks a main state, a sub-step and the seconds spent in the main state, and the owner calls
 * Update each frame. SetMain resets both the sub-step and the time, so entering any state restarts
 * at step 0.
 */
using UnityEngine;

public class tState
{
	private int m_main = 0;
	private int m_sub = 0;
	private float m_time = 0.0f;

	public void Update()
	{
		m_time += Time.deltaTime;
	}

	public void SetMain(long main)
	{
		m_main = (int)main;
		m_sub = 0;
		m_time = 0.0f;
	}

	public int GetMain()
	{
		return m_main;
	}

	public int GetSub()
	{
		return m_sub;
	}

	public void SetSub(int sub)
	{
		m_sub = sub;
	}

	public void IncSub()
	{
		m_sub++;
	}

	public float GetTime()
	{
		return m_time;
	}

	public void SetTime(float time)
	{
		m_time = time;
	}
}
