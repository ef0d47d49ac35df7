using System;
using UnityEngine;


public class tButtonManager : MonoBehaviour
{
	private tButton[] m_objects;
	
	[HideInInspector]
	public tButton m_droppedObject;	// Object that was just dropped
	[HideInInspector]
	public tButton m_droppedTarget;	// Target the object was dropped onto
	
	[HideInInspector]
	private Camera[] m_cameras;
	[HideInInspector]
	public tButton m_mouseOnObj;
	private Vector3 m_mousePressedPos;
	private bool m_bMousePressed;
	private bool m_bMouseDrawButton;
	
	private static tButtonManager s_instance;

	// Used to switch debug output for tracking the mouse/touch screen event
	//
	private static int s_debugTouches = 0;

	
	public enum eEvent
	{
		Clicked,
		Pressed,
		Released
	}

	private enum eState
	{
		Idle,
		Debounce,
		Pressed
	}

	tState m_state = new tState();

	public static tButtonManager Get() { return s_instance; }

	public bool IsMouseClicked()
	{
		return m_bMousePressed;
	}

	public bool GetDrawMouseButton()
	{
		return m_bMouseDrawButton;
	}

	public bool IsDragging()
	{
		return m_state.GetMain() == (int)eState.Pressed;
	}

	void Awake()
	{
		// Each Awake overwrites the instance, and DontDestroyOnLoad keeps it across scene loads.
		s_instance = this;
		DontDestroyOnLoad( gameObject);
		tLog.Log( tLog.eType.Scene, "tButtonManager Ready");
	}
	
	void Update()
	{
		m_state.Update();
		
		bool bPressed = Input.GetMouseButton(0);
		
		Vector3 mousePos = Input.mousePosition;
		
		// True only on the frame a press is taken in Idle.
		m_bMousePressed = false;
		m_bMouseDrawButton = bPressed;
		
		DebugTouches( bPressed, mousePos);

		switch( (eState)m_state.GetMain())
		{
		case eState.Idle:
			if( bPressed)
			{
				m_bMousePressed = true;
				m_mousePressedPos = mousePos;
				
				// Is the mouse over a button
				tButton pButton = GetMouseOnButton( mousePos);
				
				if( pButton != null)
				{
					// Take the press
					//
					m_mouseOnObj = pButton;
					m_mouseOnObj.OnPressed();

					DebugTouches( "Pressed (on Obj)");

					m_state.SetMain( (int)eState.Pressed);
				}
				else
				{
					DebugTouches( "Pressed (NOT on Obj)");
					
					// A press that missed every button must be released before a new press is
					// taken, so sliding onto a button never presses it.
					m_state.SetMain( (int)eState.Debounce);
				}
			}
			break;
			
		case eState.Debounce:
			if( !bPressed)
			{
				DebugTouches( "Debounced");

				m_state.SetMain( (int)eState.Idle);
			}
			break;
			
		case eState.Pressed:
			{
				// Held on a button: the draw-button flag is cleared for the whole hold.
				m_bMouseDrawButton = false;
				
				// Right overkill only here to double check the active button is valid before processing
				//
				if( m_mouseOnObj == null)
				{
					m_state.SetMain( (int)eState.Idle);
					break;
				}
				
				if( !bPressed)
				{
					tButton pButton = GetMouseOnButton( mousePos);
					DebugTouches( string.Format( "Mouse Pos {0}, {1}", mousePos.x, mousePos.y));
					
					m_mouseOnObj.OnReleased();
					
					float	releaseRadius = Screen.width / 25.0f;
					float	distTravelled = (mousePos - m_mousePressedPos).magnitude;
					
					// A click needs release within 1 second and within Screen.width/25 of the
					// press point (1000 px wide gives 40 px), and the release must be over the
					// same button. OnReleased is called in every case.
					if( m_state.GetTime() < 1.0f && distTravelled < releaseRadius)
					{
						if( pButton == m_mouseOnObj)
						{
							DebugTouches( string.Format( "Clicked : Time {0} : travelled {1} : radius {2}", m_state.GetTime(), distTravelled, releaseRadius));

							m_mouseOnObj.OnClicked();
						}
					}
					else
					{
						DebugTouches( string.Format( "Released : Time {0} : travelled {1} : radius {2}", m_state.GetTime(), distTravelled, releaseRadius));
					}
					
					m_mouseOnObj = null;
					
					m_state.SetMain( (int)eState.Idle);
				}
			}
			break;
		}
	}

	private void DebugTouches( bool bPressed, Vector3 mousePos)
	{
		// 0 is off, 1 logs mouse state each frame, 2 logs the first touch, and 3 logs only the
		// event strings.
		switch( s_debugTouches)
		{
			default:
			case 0:
				break;
			case 1:		// Mouse
				tLog.Log( string.Format( "pressed {0} : pos {1}, {2}", bPressed, mousePos.x, mousePos.y));
				break;
			case 2:		// Touches
				int touchCount = Input.touchCount;
				if( touchCount > 0)
				{
					tLog.Log( string.Format( "touch count {0} : pos {1}, {2}", touchCount, Input.touches[0].position.x, Input.touches[0].position.y));
				}
				break;
			case 3:
				break;
		}
	}
	
	private void DebugTouches( string evnt)
	{
		if( s_debugTouches == 3)
		{
			tLog.Log( evnt);
		}
	}

	private tButton GetMouseOnButton( Vector3 mousePos)
	{
		Ray ray = new Ray( Vector3.zero, Vector3.up);
		RaycastHit hit = new RaycastHit();
		
		tButton pButton = null;
		
		if( m_cameras != null)
		{
			for( int c = 0; c < m_cameras.Length; c++)
			{
				Camera camera = m_cameras[c];
		
				if( camera != null && camera.enabled)
				{
					ray = camera.ScreenPointToRay( mousePos);
					
					// The ray length is 1500, and the camera's culling mask keeps hits to what
					// that camera renders.
					if( Physics.Raycast( ray, out hit, 1500, camera.cullingMask))
					{
						GameObject pObj = hit.collider.gameObject;
		
						if( pObj)
						{
							tButton pFoundButton = pObj.GetComponent<tButton>();
							
							// The first camera with a hit normally wins. A later hit replaces it
							// only when the hit object is on layer 8, and a layer-8 hit without a
							// tButton clears the result.
							if( pButton == null || pObj.layer == 8)
							{
								pButton = pFoundButton;
							}
		
							// Stores the camera that picked the button on the button.
							if( pButton != null && pButton == pFoundButton)
							{
								pButton.m_camera = camera;
							}
						}
					}
				}
			}
		}
		
		return pButton;
	}
	
	// Find the buttons manually using FindObjects rather than assume all the buttons are all here
	//
	public void Initialise()
	{
		// Must run before OnDrop or OnRecall, which index m_objects, and before hit tests can find
		// anything. Buttons or cameras created later are missed until it runs again.
		m_objects = (tButton[])FindObjectsOfType(typeof (tButton));
		m_cameras = (Camera[])FindObjectsOfType(typeof (Camera));
	}
	
	// An object has been dropped onto something, find any new targets
	//
	public void OnDrop( tButton obj)
	{
		// Set the reference so that the results can be accessed somewhere
		//
		m_droppedObject = obj;
		m_droppedTarget = null;

		if( obj.m_bSnapToTarget)
		{
			// Squared so its quicker
			//
			float snapDist = obj.m_snapDistance * obj.m_snapDistance;

			Vector3 objPos = obj.transform.position;
			// Only x/y distance counts. z is ignored on both sides.
			objPos.z = 0.0f;

			// Starts at the snap radius, so only targets strictly inside it qualify. It then
			// shrinks so the nearest target wins.
			float distToSnapTarget = snapDist;
			tButton closestTarget = null;
			
			for( int i = 0; i < m_objects.Length; i++)
			{
				if( m_objects[i].m_bCanReceive)
				{
					Vector3 targetPos = m_objects[i].transform.position;
					targetPos.z = 0.0f;

					Vector3 d = objPos - targetPos;
					
					// Is it in the area
					if( d.sqrMagnitude < distToSnapTarget)
					{
						closestTarget = m_objects[i];
						distToSnapTarget = d.sqrMagnitude;
					}
				}
			}

			if( closestTarget != null)
			{
				// send back whats on the target
				//
				if( closestTarget.m_objectOn != null)
				{
					// A target holds one object. Any current occupant is sent back to its origin
					// first.
					closestTarget.m_objectOn.SetToOrigin();
					closestTarget.m_objectOn = null;
				}

				Vector3 pos = closestTarget.transform.position;
				pos.z = obj.transform.position.z;	// don't move the z of the button just keep it the same

				obj.transform.position = pos;
				closestTarget.m_objectOn = obj;
				obj.m_onTarget = closestTarget;	// Set the target the button is now on

				m_droppedTarget = closestTarget;	// Set the dropped target where it has landed onto

			}
			else
			{
				// No target found send back
				obj.SetToOrigin();
			}
		}
	}

	// Called after a callback to recall objects from targets
	//
	public void OnRecall()
	{
		for( int i = 0; i < m_objects.Length; i++)
		{
			if( m_objects[i].m_bCanReceive && m_objects[i].m_objectOn != null)
			{
				m_objects[i].m_objectOn.SetToOrigin();
				m_objects[i].m_objectOn = null;
			}
		}
	}
}
