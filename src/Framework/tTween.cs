using UnityEngine;

public class tTween
{
	private float m_value = 0.0f;
	private float m_target = 0.0f;
	private float m_maxSpeed = 1.0f;
	private float m_minSpeed = -1.0f;

	// value: where it starts; maxSpeed: fastest rise per second; minSpeed: fastest fall per second (negative)
	public void Init(float value, float maxSpeed, float minSpeed)
	{
		m_value = value;
		m_target = value;
		m_maxSpeed = maxSpeed;
		m_minSpeed = minSpeed;
	}

	public void SetTarget(float target, bool bInstant)
	{
		m_target = target;

		if (bInstant)
		{
			m_value = target;
		}
	}

	public void Update()
	{
		m_value += Mathf.Clamp(m_target - m_value, m_minSpeed * Time.deltaTime, m_maxSpeed * Time.deltaTime);
	}

	public float GetCurrentValue()
	{
		return m_value;
	}
}
