using System;
using UnityEngine;


public class tButton : MonoBehaviour
{
	public int m_ID;
	public tWideText m_textMesh;						// Center alignment will be assumed is set to left
	public GameObject m_shadow;
	public bool m_bCanDrag;
	public bool m_bCanReceive;
	public float m_snapDistance;
	public bool m_bSnapToTarget = true;
	public tSound.eSfx m_clickSound = tSound.eSfx.None;

	[HideInInspector]
	public tButton m_onTarget;							// Which target is this on

	[HideInInspector]
	public tButton m_wasOnTarget;				// For use by the drop and drop logic (under tButtonManager)

	[HideInInspector]
	public tButton m_objectOn;							// Object on this target

	[HideInInspector]
	public Camera m_camera;

	[HideInInspector]
	public Vector3 m_mouseOffset;						// Offset from the mouse to the object
	[HideInInspector]
	public float m_mouseZ;								// Z pos of the mouse

	public float m_draggingZ;							// Z pos of the object while dragging
	private Vector3 m_initialPos;
	private Vector3 m_shadowOffset;
	private bool m_bIsClicked;
	private	tScrollList m_scrollList;

	protected enum eState
	{
		Init,
		Idle,
		Dragging,
		DragReleased
	}

	public enum eIdleAnim
	{
		None,
		WobbleX,
		WobbleY
	}

	public enum eShowAnim
	{
		None,
		SlideFromLeft,
		SlideFromRight,
		SlideFromTop,
		SlideFromBottom,
		ScaleUp
	}

	protected tState m_state = new tState();

	// Called from tScrollList
	//
	public void SetScrollList( tScrollList list)
	{
		m_scrollList = list;
	}

	public void SetClickSound( tSound.eSfx sound)
	{
		m_clickSound = sound;
	}

	// Set the original position
	//
	public void SetOrigin()
	{
		m_initialPos = gameObject.transform.position;
	}

	public Vector3 GetOrigin()
	{
		return m_initialPos;
	}

	public bool IsClicked()
	{
		return m_bIsClicked;
	}

	public bool IsDragging()
	{
		// True for every state except Idle, so Init before the first Update and DragReleased also
		// count as dragging.
		if( m_state.GetMain() != (int)eState.Idle)
			return true;

		return false;
	}

	void Awake()
	{
		SetOrigin();

		if( m_shadow != null)
		{
			m_shadowOffset = m_shadow.transform.localPosition;
			// Only x and y of the shadow offset are used, so pressing never changes depth.
			m_shadowOffset.z = 0.0f;
		}
	}

	// Objects are disabled at awake time and are activated by the controller at run time
	// So initialisations that should happen at runtime (or at awake like BG5) are called from controller
	//
	void Start()
	{
		Initialise();
	}

	// Called by the controller
	//
	public void Initialise()
	{
		if( m_snapDistance <= 0.0f &&
			collider != null)
		{
			float x = collider.bounds.extents.x;
			float y = collider.bounds.extents.y;
			// With no snap distance set, use the smaller half-extent of the collider bounds;
			// extents of 2 by 0.5 give 0.5.
			m_snapDistance = x < y ? x : y;
		}
	}

	protected void Update()
	{
		m_state.Update();

		switch( (eState)m_state.GetMain())
		{
			case eState.Init:
				m_state.SetMain( (int)eState.Idle);
				break;

			case eState.Idle:
				break;

			case eState.Dragging:
				UpdateDragging();
				break;

			case eState.DragReleased:
				// The drop is handled on the Update after release, then the button returns to
				// Idle.
				tButtonManager.Get().OnDrop(this);
				m_state.SetMain( (int)eState.Idle);
				break;
		}
	}

	public virtual void UpdateDragging()
	{
		// move the object with the mouse while dragging
		//
		Camera camera = m_camera != null ? m_camera : tGlobals.Get().m_2DCamera;
		Vector3 dragPos = camera.ScreenToWorldPoint( new Vector3( Input.mousePosition.x, Input.mousePosition.y, m_mouseZ)) + m_mouseOffset;

		// Depth stays at the value captured on press; only x and y follow the mouse.
		dragPos.z = m_draggingZ;
		gameObject.transform.position = dragPos;
	}

	// These functions are called from tButtonManager given the interaction between objects
	//
	public void OnPressed()
	{
		if( !CanClick())
			return;

		if( m_bCanDrag)
		{
			// Compute the offset between the mouse and object and go into dragging state
			//
			Camera camera = m_camera != null ? m_camera : tGlobals.Get().m_2DCamera;

			// ScreenToWorldPoint takes a distance from the camera, so a camera at z = -10 gives
			// 10, which projects the mouse onto the world z = 0 plane.
			m_mouseZ = -camera.transform.position.z;
			m_draggingZ = transform.position.z;	// responsibility for z pos lies with the ui controller - its a parent static co-ord

			Vector3 mouseOnDrag = camera.ScreenToWorldPoint( new Vector3( Input.mousePosition.x, Input.mousePosition.y, m_mouseZ));
	        // Keeping this offset stops the object's centre jumping to the cursor when the drag
	        // starts.
	        m_mouseOffset = (gameObject.transform.position - mouseOnDrag);
	
			// Must be saved before RemoveFromTarget clears m_onTarget, so the drop logic still
			// knows where the object came from.
			m_wasOnTarget = m_onTarget;
			RemoveFromTarget();				// remove from target if dragging

			StartDrag();

			m_state.SetMain( (int)eState.Dragging);		// change to dragging state
		}
		else
		{
			if( m_shadow != null)
			{
				// Move Button Text
				Vector3 p = transform.localPosition;
				// Pressing moves the button by the shadow offset and its child shadow back by the
				// same amount. Release undoes this, so presses and releases must pair or the
				// button drifts.
				p += m_shadowOffset;
				transform.localPosition = p;
		
				// Move Shadow
				if( m_shadow != null && m_shadow.transform.parent == transform)
				{
					Vector3 ps = m_shadow.transform.localPosition;
					ps -= m_shadowOffset;
					m_shadow.transform.localPosition = ps;
				}
			}
		}

		m_bIsClicked = false;
		// The message name comes from the GameObject name, so an object named Play sends
		// OnPlayPressed to itself and its parents. A missing receiver is not an error.
		SendMessageUpwards( "On" + name + "Pressed", this, SendMessageOptions.DontRequireReceiver);

		if( m_scrollList != null)
		{
			m_scrollList.OnEvent( this, tButtonManager.eEvent.Pressed);
		}
	}

	public void OnReleased()
	{
		if( !CanClick())
			return;

		if( m_bCanDrag)
		{
			m_state.SetMain( (int)eState.DragReleased);	//	change to drag released, will moveback unless moved to target
		}
		else
		{
			if( m_shadow != null)
			{
				// Move Button Text
				Vector3 p = transform.localPosition;
				p -= m_shadowOffset;
				transform.localPosition = p;
		
				// Move Shadow
				if( m_shadow != null && m_shadow.transform.parent == transform)
				{
					Vector3 ps = m_shadow.transform.localPosition;
					ps += m_shadowOffset;
					m_shadow.transform.localPosition = ps;
				}
			}
		}

		SendMessageUpwards( "On" + name + "Released", this, SendMessageOptions.DontRequireReceiver);

		if( m_scrollList != null)
		{
			m_scrollList.OnEvent( this, tButtonManager.eEvent.Released);
		}
	}

	public void OnClicked()
	{
		if( !CanClick())
			return;

		m_bIsClicked = true;

		if( m_clickSound != tSound.eSfx.None)
		{
			tSound.Get().PlayGlobalSFX( m_clickSound, tSound.Priority.Med);
		}

		SendMessageUpwards( "On" + name + "Clicked", this, SendMessageOptions.DontRequireReceiver);

		if( m_scrollList != null)
		{
			m_scrollList.OnEvent( this, tButtonManager.eEvent.Clicked);
		}

		m_wasOnTarget = null;
	}

	public virtual void StartDrag()
	{

	}

	// On target logic
	//
	public void SetToTarget( tButton target)
	{
		// Clears the previous target first so that target no longer points at this object.
		RemoveFromTarget();
		gameObject.transform.position = target.gameObject.transform.position;
		m_onTarget = target;
		target.m_objectOn = this;
	}

	public void SetToOrigin()
	{
		RemoveFromTarget();
		gameObject.transform.position = m_initialPos;
	}

	// Called by SetToOrigin, SetToTarget and OnPressed
	protected void RemoveFromTarget()
	{
		if( m_onTarget != null)
		{
			m_onTarget.m_objectOn = null;
			m_onTarget = null;
		}
	}

	public virtual bool CanClick() { return true; }

	/// <summary>
	/// Unlike OnPressed, this keeps the current target and skips StartDrag. False goes straight to
	/// Idle, so OnDrop is never called.
	/// </summary>
	public void SetDragging( bool bDrag)
	{
		if( bDrag)
		{
			// Compute the offset between the mouse and object and go into dragging state
			//
			Camera camera = m_camera != null ? m_camera : tGlobals.Get().m_2DCamera;

			m_mouseZ = -camera.transform.position.z;
			m_draggingZ = transform.position.z;	// responsibility for z pos lies with the ui controller - its a parent static co-ord

			Vector3 mouseOnDrag = camera.ScreenToWorldPoint( new Vector3( Input.mousePosition.x, Input.mousePosition.y, m_mouseZ));
	        m_mouseOffset = (gameObject.transform.position - mouseOnDrag);

			m_state.SetMain( (int)eState.Dragging);		// change to dragging state
		}
		else
		{
			m_state.SetMain( (int)eState.Idle);
		}
	}
}
