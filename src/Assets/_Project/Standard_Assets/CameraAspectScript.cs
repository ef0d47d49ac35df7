using UnityEngine;

public class CameraAspectScript : MonoBehaviour
{
	public float RefScreenWidth = 960.0f;
	public float RefScreenHeight = 640.0f;

	// How far the screen's edges lie from the centre against the reference's
	[HideInInspector]
	public float m_scaleX = 1.0f;
	[HideInInspector]
	public float m_scaleY = 1.0f;
	// Orthographic size against the reference's
	[HideInInspector]
	public float m_ratio = 1.0f;

	void Update()
	{
		float aspect = (float)Screen.width / (float)Screen.height;
		float refAspect = RefScreenWidth / RefScreenHeight;

		// Keep the whole reference screen in view: a narrower screen shows more height
		m_ratio = Mathf.Max(1.0f, refAspect / aspect);
		m_scaleX = m_ratio * aspect / refAspect;
		m_scaleY = m_ratio;

		GetComponent<Camera>().orthographicSize = RefScreenHeight * 0.5f * m_ratio;
	}
}
