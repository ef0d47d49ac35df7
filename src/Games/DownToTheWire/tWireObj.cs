/*
 * Represents one piece on the wire grid, holding its cell, type, colour number, rotation step and
 * the directions a line enters and leaves it. tWireGridManager sets these through the setters
 * right after creating the piece and uses the type predicates to tell empty terminals, joined
 * terminals and line pieces apart. Rotation and colour are applied directly to child transforms
 * and renderers.
 */
using UnityEngine;

public class tWireObj : tButton
{
	/// <summary>
	/// Terminal through Floor index tWireGridManager.m_objPrefabs, so their order must match that
	/// array.
	/// </summary>
	public enum eObjType
	{
		None = -1,
		Terminal = 0,
		TerminalJoined,
		Line,
		Corner,
		Stub,
		Bug,
		Floor,
		Max
	}

	public Animation m_animObj;

	public GameObject [] m_rotateObj;

	public Renderer [] m_materialObj;

	public int m_x;
	public int m_y;
	private int m_colourNum;
	private eObjType m_objType = eObjType.Terminal;
		
	private int m_rotation;

	public int m_inDir = -1; // cardinal index on direction coming in.
	public int m_outDir = -1; // ditto going out.

	public void SetXY(int x, int y)
	{
		m_x = x;
		m_y = y;
	}

	public int GetX()
	{
		return m_x;
	}

	public int GetY()
	{
		return m_y;
	}

	public bool IsEmptyTerminal()
	{
		return (m_objType == eObjType.Terminal);
	}

	public bool IsTerminal()
	{
		return ((m_objType == eObjType.Terminal) || (m_objType == eObjType.TerminalJoined));
	}

	public bool IsTerminalConnected()
	{
		return (m_objType == eObjType.TerminalJoined);
	}

	public void SetPosition(Vector3 pos)
	{
		transform.localPosition = pos;
	}

	public void SetObjType(eObjType type)
	{
		m_objType = type;
	}

	/// <summary>
	/// Each step turns the piece a further 90 degrees. With rotator children set, every child gets
	/// the same tilted rotation whose Y angle drops by 90 per step; otherwise the object's own Z
	/// angle is set, so step 1 gives -90.
	/// </summary>
	public void SetRotation(int rot)
	{
		m_rotation = rot;

		if ((m_rotateObj != null) && (m_rotateObj.Length > 0))
		{
			for (int i = 0; i < m_rotateObj.Length; i++)
			{
				m_rotateObj [i].transform.localRotation = Quaternion.Euler(new Vector3(90.0f, -22.5f - (m_rotation * 90.0f), 0.0f));
			}
		}
		else
		{
			// rotate main object (which is below rotator)
			transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, -(float) m_rotation * 90.0f));
		}
	}

	public void SetColour(int colourNum)
	{
		m_colourNum = colourNum;
		SetColour();
	}

	/// <summary>
	/// Tints only terminal and line types, and only for a colour of 0 or more, so Bug and Floor
	/// keep their materials. Reading Renderer.material gives each renderer its own material
	/// instance, and both _Color and _TintColor are set.
	/// </summary>
	public void SetColour()
	{
		if (m_colourNum >= 0)
		{
			if (m_materialObj != null)
			{
					switch (m_objType)
					{
						case eObjType.Terminal:
						case eObjType.TerminalJoined:
						case eObjType.Line:
						case eObjType.Corner:
						case eObjType.Stub:
						{
							for (int i = 0; i < m_materialObj.Length; i++)
							{
								m_materialObj[i].material.SetColor("_Color", tWireGridManager.Get().m_lineColours[m_colourNum]);
								m_materialObj[i].material.SetColor("_TintColor", tWireGridManager.Get().m_lineColours[m_colourNum]);
							}
						}
						break;
					}
			}
		}
	}
	public int GetColour()
	{
		return m_colourNum;
	}
}
