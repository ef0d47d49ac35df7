using UnityEngine;

public class ScreenAnchor : MonoBehaviour
{
	private Vector3				m_origin = Vector3.zero;
	
	void Awake()
	{
		m_origin = transform.position;
	}

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
		if (tGlobals.Get() != null)
		{
			Camera camera = tGlobals.Get().m_2DCamera;
			
	    	CameraAspectScript aspectScript = camera.GetComponent<CameraAspectScript>();
	    	
			// Always starts from the Awake position, so the ratio is applied once and never
			// compounds across frames.
			Vector3 pos = m_origin;
			pos.y *= aspectScript.m_ratio;
			
			transform.position = pos;
		}
	}
}
