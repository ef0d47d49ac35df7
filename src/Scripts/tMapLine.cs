/*
 * Draws a two-segment connector between two GameObjects on the 2D UI plane, and redraws it every
 * frame so it follows endpoints that move. SetUp stores the endpoints and one flag per end saying
 * whether that object lives in the 3D scene. Get2DPosition carries such points through the 3D
 * camera's viewport into the 2D camera's world space and flattens z onto this object's plane.
 * DrawDogLeg splits the path into a straight run and a 45-degree diagonal, and DrawLine centres,
 * stretches and rotates one entry of m_lineObjs per segment.
 */
using UnityEngine;

public class tMapLine : MonoBehaviour 
{
	/// <summary>
	/// Entries 0 and 1 are the two segments, entry 2 is placed at one endpoint and entry 3 at the
	/// bend, so the array needs at least four entries.
	/// </summary>
	public GameObject[] m_lineObjs;
	
	GameObject m_start = null;
	bool m_bStart3D = false;
	GameObject m_end = null;
	bool m_bEnd3D = false;
	bool m_bBallAtStart = false;
	
	/// <summary>
	/// Converts a segment's world length into its local y scale.
	/// </summary>
	float m_scaleModifier = 9.3f;
	
	public void Show(bool bShow)
	{
		tUtils.SetVisibleRecursively(gameObject, bShow);
	}
	
	public void SetUp(GameObject start, bool bStart3D, GameObject end, bool bEnd3D, bool bBallAtStart)
	{
		m_start = start;
		m_bStart3D = bStart3D;
		m_end = end;
		m_bEnd3D = bEnd3D;
		m_bBallAtStart = bBallAtStart;
		
		UpdateLine();
	}
	
	void Update() 
	{
		UpdateLine();
	}
	
	void UpdateLine()
	{
		// Nothing is drawn until SetUp has supplied both endpoints.
		if (m_start != null && m_end != null)
		{
			// Translate from world positions to 2D UI positions.
			Vector3 startPos = Get2DPosition(m_start, m_bStart3D);
			Vector3 endPos = Get2DPosition(m_end, m_bEnd3D);
			
			DrawDogLeg(startPos, endPos);
		}
	}
	
	void DrawDogLeg(Vector3 start, Vector3 end)
	{
		// Compute diagonal shift.
		Vector3 diff = end - start;
		
		float absx = Mathf.Abs(diff.x);
		float absy = Mathf.Abs(diff.y);
		
		Vector3 dlegEnd = start;
		
		// Example: start (0,0) and end (5,2) give absx 5 > absy 2, so the bend lands at (3,0); the
		// first leg runs 3 units flat and the second covers (2,2), a 45-degree diagonal.
		if (absx > absy)
		{
			if (diff.x > 0)
			{
				dlegEnd.x += (absx - absy);
			}
			else
			{
				dlegEnd.x -= (absx - absy);
			}
		}
		else
		{
			if (diff.y > 0)
			{
				dlegEnd.y += (absy - absx);
			}
			else
			{
				dlegEnd.y -= (absy - absx);
			}
		}

		DrawLine(0, start, dlegEnd);
		DrawLine(1, dlegEnd, end);

		Vector3 ballPos = (m_bBallAtStart == true) ? start : end;
		// The ball and bend markers sit 0.05 off the line plane on z.
		ballPos.z = transform.position.z + 0.05f;
		m_lineObjs[2].transform.position = ballPos;
		
		dlegEnd.z = transform.position.z + 0.05f;
		m_lineObjs[3].transform.position = dlegEnd;		
	}
	
	void DrawLine(int line, Vector3 p0, Vector3 p1)
	{
		// Position.
		Vector3 diff = p1 - p0;
		Vector3 halfDiff = diff * 0.5f;
		Vector3 newPos = p0 + halfDiff;
		m_lineObjs[line].transform.position = newPos;
		
		// Scale.
		float length = diff.magnitude * m_scaleModifier;
		Vector3 newScale = new Vector3(1.0f, length, 1.0f);
		m_lineObjs[line].transform.localScale = newScale;
		
		// Rotation.
		float radAngle = -Mathf.Atan2(diff.x, diff.y);
		float degAngle = radAngle * Mathf.Rad2Deg;
		m_lineObjs[line].transform.localRotation = Quaternion.Euler(new Vector3(0,0,degAngle));
	}
	
	Vector3 Get2DPosition(GameObject go, bool b3D)
	{
		Vector3 pos;
		
		if (b3D == false)
		{
			pos = go.transform.position;
		}
		else
		{
			// 3D mode.
			// Find the point on the 2D plane that corresponds with the 3D position.
			// Get 3D camera.
			Camera camera3d = tMapScreen.Get().m_camera;
			// Get 2D camera.
			Camera camera2d = tGlobals.Get().m_2DCamera;
			
			// World pos.
			pos = go.transform.position;
			
			// 3D viewport pos.
			Vector3 ptVPPos = camera3d.WorldToViewportPoint(pos);			
			
			// 2D world pos.
			pos = camera2d.ViewportToWorldPoint(ptVPPos);
		}
		
		// Force to line z-pos.
		pos.z = transform.position.z;
		
		return pos;
	}
}
