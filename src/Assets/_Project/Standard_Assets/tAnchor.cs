/*
 * Keeps an object placed relative to screen shape: local position, and optionally local scale, are
 * multiplied by the current aspect over a 4:3 baseline, recomputed only when the aspect changes.
 */
using UnityEngine;

public class tAnchor : MonoBehaviour
{
	public bool 	m_bAnchorPos = true;
	public bool 	m_bAnchorScale;
	public float	m_specialScaleOnPads = 1.0f;
	
	private Vector3	m_initialPos;
	private float	m_initialAspect = 3.0f/4.0f;
	private Vector3	m_initialScale;
	[HideInInspector]
    public Vector3	m_scale;
	private float 	m_lastAspect;
	
	void Awake()
	{
		m_lastAspect = 0.0f;	// no screen has it, so the first Update fits the screen

		m_initialPos = transform.localPosition;
		m_initialScale = transform.localScale;
		m_scale = m_initialScale;
	}
	
	void Update()
	{
		float aspect = (float) Screen.width / (float) Screen.height;
		
		if (aspect != m_lastAspect)
		{
			if (m_bAnchorPos)
			{
				// At 16:9 the aspect is about 1.78, so the factor is 1.78 / 0.75 ≈ 2.37.
				transform.localPosition = m_initialPos * aspect / m_initialAspect;
			}
			
			if (m_bAnchorScale)
			{
				m_scale = m_initialScale * aspect / m_initialAspect;
			}
			else
			{
				m_scale = m_initialScale;
			}
			
            float w = Screen.width / Screen.dpi;
			// A screen over 4 inches wide with aspect at most 3:2 counts as a pad and gets the
			// extra scale factor.
			bool bSpecial = ((w > 4) && (aspect <= 1.5f));
			if (bSpecial)
			{
				m_scale *= m_specialScaleOnPads;
			}
			
			transform.localScale = m_scale;
			
			m_lastAspect = aspect;
		}
	}
}
