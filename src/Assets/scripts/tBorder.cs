/*
 * Draws a screen frame from ten pieces whose top and bottom edges slide inward by eased amounts.
 * Two tTween values hold the top and bottom insets; SetTopBorder and SetBottomBorder retarget them
 * and show the frame, which Awake hides. Each Update advances both tweens and places every piece
 * relative to the 2D camera's scaled reference size, so the frame follows the camera's aspect
 * scaling.
 */
using UnityEngine;

public class tBorder : MonoBehaviour {

	private enum eBits
	{
		CornerTL,
		Top,
		CornerTR,
		Left,
		Right,
		CornerBL,
		Bottom,
		CornerBR,
		BlankTop,
		BlankBottom,
		Max
	};

	private static tBorder s_instance = null;

	/// <summary>
	/// Indexed by eBits cast to int, so it needs one entry per value before Max, in the enum's
	/// order.
	/// </summary>
	public GameObject[] m_bits;
	
	private tTween m_topBorder = new tTween();
	private tTween m_bottomBorder = new tTween();
	
	public static tBorder Get()
	{
		return s_instance;
	}

	void Awake () 
	{
		s_instance = this; // there can be only one

		m_topBorder.Init(0.0f, 12.0f, -12.0f);
		m_bottomBorder.Init(0.0f, 12.0f, -12.0f);
		
		// Hiding deactivates the object and its children, so Update and the tweens don't run until
		// a Set call shows the frame again.
		Show (false);
	}
	
	public void Show(bool bShow)
	{
		base.gameObject.SetActiveRecursively(bShow);
	}
	
	public void SetTopBorder(float top, bool bInstant)
	{
		m_topBorder.SetTarget(top, bInstant);
		
		Show (true);
	}
	
	public void SetBottomBorder(float bottom, bool bInstant)
	{
		m_bottomBorder.SetTarget(bottom, bInstant);
		
		Show(true);
	}
		
	void Update () 
	{
		// Without tGlobals there is no camera to measure, and the tweens are not advanced either.
		if (tGlobals.Get() == null)
		{
			return;
		}

		m_topBorder.Update();
		m_bottomBorder.Update();
		
		Camera cam = tGlobals.Get().m_2DCamera;
		CameraAspectScript script = cam.GetComponent<CameraAspectScript>();
		
		float w = script.RefScreenWidth * script.m_scaleX; w += 0.1f;
		float h = script.RefScreenHeight * script.m_scaleY; h += 0.1f;
		// The frame extents get a 0.1 margin, and the insets move the edges inward: with h = 10
		// and a top value of 2, t = 8.
		float t = (h-m_topBorder.GetCurrentValue());
		float b = (-h+m_bottomBorder.GetCurrentValue());
		
		m_bits[(int)eBits.CornerTL].transform.localPosition = new Vector3(-w,t,-0.1f);
		m_bits[(int)eBits.CornerTR].transform.localPosition = new Vector3( w,t,-0.1f); 
		m_bits[(int)eBits.CornerBL].transform.localPosition = new Vector3(-w,b,-0.1f);
		m_bits[(int)eBits.CornerBR].transform.localPosition = new Vector3( w,b,-0.1f); 

		m_bits[(int)eBits.Top   ].transform.localPosition = new Vector3(0,t,-0.0f);
		m_bits[(int)eBits.Bottom].transform.localPosition = new Vector3(0,b,-0.0f); 
		m_bits[(int)eBits.Left  ].transform.localPosition = new Vector3(-w,0,-0.0f);
		m_bits[(int)eBits.Right ].transform.localPosition = new Vector3(+w,0,-0.0f);

		m_bits[(int)eBits.BlankTop].transform.localPosition = new Vector3(0,t,-0.1f);
		m_bits[(int)eBits.BlankBottom].transform.localPosition = new Vector3(0,b,-0.1f);
	}
}
