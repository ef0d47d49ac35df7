/*
 * Provides a grid piece for the DirectCurrent game. Setup sets the drag and drop flags by type:
 * all pieces can be dragged in the editor, but only Power in play, where pieces are hidden until
 * shown. Dragging clamps the pointer position to the limits set by SetLimits. SetLit plays the
 * open or close animation on a change, and static helpers map types to and from save names.
 */
using UnityEngine;

public class tDirectObj : tButton
{
	public enum eObjType
	{
		None = -1,
		Power,
		Component1,
		Beam,
		Max,
	}
	public GameObject m_animObj;
	public Renderer m_matObj;

	public eObjType GetObjType() { return m_objType; }
	public bool IsLit() { return m_bLit; }
	public bool IsDragable() { return m_bDragable; }
	public bool IsDropable() { return m_bDropable; }

	public void SetLimits(Vector3 tl, Vector3 br)
	{
		m_tlLimit = tl;
		m_brLimit = br;
	}

	public void Setup(bool bEditor)
	{
		name = "Target";

		switch(m_objType)
		{
		case eObjType.Power:		m_bDragable = true;		m_bDropable = false;	break;
		case eObjType.Component1:	m_bDragable = false;	m_bDropable = false;	break;
		case eObjType.Beam:			m_bDragable = false;	m_bDropable = false;	break;
		}

		m_bSnapToTarget = false;
		if (bEditor)
		{
			m_bCanDrag = true;
			m_bCanReceive = false;
		}
		else
		{
			m_bCanDrag = m_bDragable;
			m_bCanReceive = m_bDropable;
			// tDirectGameManager.StartPlay shows the objects again.
			Show(false);
		}
		SetLit(false);
	}
	
	public override void StartDrag()
	{
		tSound.Get().PlayLevelSFX(tLevelSound.eSfx.WhatsAppNotify, tSound.Priority.Med);
	}
	
	public override void UpdateDragging()
	{
		Camera camera = (m_camera != null) ? m_camera : tGlobals.Get().m_2DCamera;
		// The target is the pointer's world position at m_mouseZ plus the drag offset. Each axis
		// is clamped to the limits, then z is set to the dragging depth.
		Vector3 mousePos = camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, m_mouseZ)) + m_mouseOffset;

		if (mousePos.x < m_tlLimit.x)
		{
			mousePos.x = m_tlLimit.x;
		}
		if (mousePos.x > m_brLimit.x)
		{
			mousePos.x = m_brLimit.x;
		}
		if (mousePos.y < m_tlLimit.y)
		{
			mousePos.y = m_tlLimit.y;
		}
		if (mousePos.y > m_brLimit.y)
		{
			mousePos.y = m_brLimit.y;
		}
		
		mousePos.z = m_draggingZ;
		gameObject.transform.position = mousePos;
	}

	public void SetLit(bool bLit)
	{
		// Acting only on a change means the repeated beam recomputes don't replay the sound or
		// animation.
		if (bLit != m_bLit)
		{
			if (bLit)
			{
				tSound.Get().PlayLevelSFX(tLevelSound.eSfx.WhatsAppClose, tSound.Priority.Med);
				m_animObj.animation.Play("open");
			}
			else
			{
				m_animObj.animation.Play("close");
			}
			m_bLit = bLit;
		}
	}

	public void SetColour(Color col)
	{
		if (m_matObj != null)
		{
			m_matObj.material.SetColor("_TintColor", col);
		}
	}

	public void Show(bool bShow)
	{
		gameObject.SetActiveRecursively(bShow);
	}

	/// <summary>
	/// The order must match the eObjType values; "Comp1" is the save name for Component1.
	/// </summary>
	public static string[] m_typeNames = {"Power", "Comp1", "Beam"};
	public static string GetObjTypeString(eObjType objType)
	{
		return m_typeNames[(int)objType];
	}

	public static eObjType GetObjTypeFromString(string typeString)
	{
		for (int i=0; i<m_typeNames.Length; i++)
		{
			if (typeString == m_typeNames[i])
			{
				return (eObjType)i;
			}
		}
		// Unknown names return Max.
		return eObjType.Max;
	}

	public override bool CanClick()
	{
		// Clicks are allowed only while the manager is Playing and the game is not paused.
		return tDirectGameManager.Get().InputAllowed();
	}

	public eObjType m_objType				= eObjType.None;
	private Vector3 m_tlLimit;
	private Vector3 m_brLimit;
	private bool m_bDragable;
	private bool m_bDropable;
	private bool m_bLit;
}
