using UnityEngine;

public class tGameTime : MonoBehaviour
{
	private float m_scale = 1.0f;

	private static tGameTime s_instance = null;
	public static tGameTime Get() { return s_instance; }

	void Awake()
	{
		s_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// The frame's time, scaled (0 while the game is paused)
	public float Delta()
	{
		return Time.deltaTime * m_scale;
	}

	public void SetScale(float scale)
	{
		m_scale = scale;
	}
}
