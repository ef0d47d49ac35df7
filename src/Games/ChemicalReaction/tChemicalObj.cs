/*
 * A grid piece used for cells, walls and tiles, built on tButton's drag-and-drop. Its own state
 * machine runs per frame: Idle runs a fall and join pass through the manager while its sub-state
 * is 0, Explode shrinks and destroys a joined tile, and Fall moves a tile down cell by cell under
 * acceleration. In play, UpdateDragging turns dragging into a horizontal slide of one cell at a
 * time, and Setup decides what can be dragged or receive drops.
 */
using UnityEngine;

public class tChemicalObj : tButton
{
	public enum eObjType
	{
		Cell,
		Wall,
		Tile,
		Max
	}
	
	/// <summary>
	/// Indexed by eObjType; Max has no entry, so GetObjTypeString must not be given Max.
	/// </summary>
	public static string[] m_typeNames =
	{
		"Cell",
		"Wall",
		"Tile"
	};
	
	
	enum eObjState
	{
		Idle,
		Explode,
		Fall,
		Dead,
	}
	
	enum eSubState
	{
		Init,
		Reinit,
		Hover,
		Confined,
	}
	
	public eObjType			m_objType = eObjType.Max;
	public int				m_subType;
	public GameObject		m_colourObj;
	private bool			m_bJoined;
	private bool			m_bFalling;
	private bool			m_bDragable;
	private bool			m_bDropable;
	[HideInInspector]
	public Vector3			m_cell0Pos;
	[HideInInspector]
    public Vector3			m_cell1Pos;
	/// <summary>
	/// Cell coordinates with row 0 at the top, changed by SetGridPos during falls and slides.
	/// </summary>
	public int				m_gridX;
	public int				m_gridY;
	/// <summary>
	/// -1 means no snap cell; set while sliding and read by OnTargetReleased.
	/// </summary>
	public int				m_snapX;
	public int				m_snapY;
	private float			m_vel;
	private int				m_moveDir;
	[HideInInspector]
    public IVector2			m_cell1ref = new IVector2();
	tState					m_objState = new tState();
	/// <summary>
	/// Pointer-to-tile offset in grid units taken at grab, so the tile doesn't jump to the pointer.
	/// </summary>
	private Vector3			m_fingerOffset;
	
	public eObjType GetObjType()
	{
		return m_objType;
	}
	
	public int GetSubType()
	{
		return m_subType;
	}
	
	public bool Joined()
	{
		return m_bJoined;
	}
	
	public bool Falling()
	{
		return m_bFalling;
	}
	
	public int GetGridX()
	{
		return m_gridX;
	}
	
	public int GetGridY()
	{
		return m_gridY;
	}
	
	public bool IsDragable()
	{
		return m_bDragable;
	}
	
	public bool IsDropable()
	{
		return m_bDropable;
	}
	
	public bool IsDead()
	{
		return (m_objState.GetMain() == (int) eObjState.Dead);
	}
	
	void Update()
	{
		// base.Update drives tButton's m_state, which UpdateDragging reads; m_objState is
		// separate.
		base.Update();
		
		m_objState.Update();
		
		switch ((eObjState) m_objState.GetMain())
		{
		case eObjState.Idle:
			switch (m_objState.GetSub())
			{
			// Increments first so the pass runs once; the join pass is skipped for a tile that
			// starts falling.
			case 0:
				m_objState.IncSub();
				if (!tGameControl.Get().m_bEditing)
				{
					CheckForFall();
					if (!m_bFalling)
					{
						CheckForJoin();
					}
				}
				break;
			}
			break;
			
		case eObjState.Explode:						// Shrink the joined tile away, then remove it
			switch (m_objState.GetSub())
			{
			case 0:
				// The tile is drawn at 1 - 4t, e.g. 0.6 at t = 0.1, and is removed once t passes
				// 0.25.
				float scale = m_objState.GetTime() * 4.0f;
				
				if (scale > 1.0f)
				{
					gameObject.active = false;
					m_objState.SetMain((int) eObjState.Dead);
					// Marked Dead before the fall pass so CellIsClear already treats this cell as
					// empty and tiles above start falling.
					CheckForFall();
					DestroyObject(gameObject);
				}
				else
				{
					float scaleD = 1.0f - scale;
					
					transform.localScale = new Vector3(scaleD, scaleD, scaleD);
				}
				break;
			}
			break;
			
		case eObjState.Fall:
			tChemicalGameManager manager = tChemicalGameManager.Get();
			
			switch (m_objState.GetSub())
			{
			case 0:
				m_vel = 0.0f;
				m_cell1ref.x = m_gridX;
				m_cell1ref.y = m_gridY + 1;
				m_objState.IncSub();
				break;
				
			case 1:
				// Stops at once when the next cell is past the bottom row or occupied.
				if ((m_cell1ref.y < manager.m_gridHeight) && manager.CellIsClear(m_cell1ref.x, m_cell1ref.y))
				{
					m_cell1Pos = manager.GetCell(m_cell1ref.x, m_cell1ref.y).transform.localPosition;
					m_objState.IncSub();
				}
				else
				{
					m_objState.SetSub(3);
				}
				break;

			case 2:
				// Velocity drops by 100 per second each frame and each step is capped at 0.3: at
				// 60 fps it reaches -20 after 12 frames, giving dy ≈ -0.33, clamped to -0.3.
				m_vel -= tGameTime.Get().Delta() * 100;
				Vector3 pos = transform.localPosition;
				float	dy = m_vel * tGameTime.Get().Delta();
				if (dy < -0.3f)
				{
					dy = -0.3f;
				}
				pos.y += dy;
				
				// On reaching the next cell's height the grid position advances and the cell below
				// is tested, so one fall can cross several rows.
				if (pos.y <= m_cell1Pos.y)
				{
					SetGridPos(m_cell1ref.x, m_cell1ref.y);
					m_cell1ref.y += 1;
					
					if ((m_cell1ref.y < manager.m_gridHeight) && manager.CellIsClear(m_cell1ref.x, m_cell1ref.y))
					{
						m_cell1Pos = manager.GetCell(m_cell1ref.x, m_cell1ref.y).transform.localPosition;
					}
					else
					{
						pos.y = m_cell1Pos.y;
						m_objState.IncSub();
					}
				}
				transform.localPosition = pos;
				break;
				
			case 3:
				// Snaps exactly onto its cell, keeping its own z, and clears the falling flag.
				Vector3 finalPos = manager.GetCell(m_gridX, m_gridY).transform.localPosition;
				finalPos.z = transform.localPosition.z;
				transform.localPosition = finalPos;
				
				m_bFalling = false;
				
				m_objState.SetMain((int) eObjState.Idle);
				break;
			}
			break;
		}
	}

	/// <summary>
	/// In the editor tButton's free dragging runs. In play the pointer is shifted by half a cell so
	/// cell centres are whole numbers, and the tile slides horizontally one cell at a time.
	/// </summary>
	public override void UpdateDragging()
	{
		if (tGameControl.Get().m_bEditing)
		{
			base.UpdateDragging();
		}
		else
		{
			tChemicalGameManager	manager = tChemicalGameManager.Get();
			Vector3 mousePos = manager.m_mouseGridPos - new Vector3(0.5f, 0.5f, 0.0f);
			
			switch ((eSubState) m_state.GetSub())
			{
			case eSubState.Init:
				m_snapY = m_snapX = -1;
				m_cell0Pos = new Vector3(m_gridX, m_gridY, 0.0f);
				m_fingerOffset = mousePos - m_cell0Pos;
				m_state.SetSub((int) eSubState.Hover);
				break;
				
			case eSubState.Reinit:
				m_snapY = m_snapX = -1;
				// Only a tile that neither falls nor joins takes its new cell as the origin and
				// hovers again, so it can keep sliding.
				CheckForFall();
				if (!m_bFalling)
				{
					CheckForJoin();
					if (!m_bJoined)
					{
						m_cell0Pos = new Vector3(m_gridX, m_gridY, 0.0f);
						tSound.Get().PlayLevelSFX(tLevelSound.eSfx.WhatsAppNotify, tSound.Priority.Med);
						m_state.SetSub((int) eSubState.Hover);
					}
				}
				break;
				
			case eSubState.Hover:
				// Pointer movement since grab in cells; more than 3 either way cancels the drag.
				Vector3 delta = (mousePos - m_fingerOffset) - m_cell0Pos;
				float deadZone = tChemicalGameManager.Get().GetDeadzone();
				
				if ((Mathf.Abs(delta.x) > 3.0f) || (Mathf.Abs(delta.y) > 3.0f))		// cancel drag...
				{
					m_state.SetMain((int) tButton.eState.Idle);
					tChemicalGameManager.Get().m_mouseOnObj = null;
				}
				
				m_moveDir = 0;
				// A horizontal move beyond GetDeadzone() (about 0.079) picks a direction; Confined
				// follows only if that neighbour is on the grid and clear.
				if (delta.x > deadZone)			// move right
				{
					m_moveDir = 1;
				}
				else if (delta.x < -deadZone)		// move left
				{
					m_moveDir = -1;
				}
				
				if (m_moveDir != 0)
				{
					m_cell1ref.x = m_gridX + m_moveDir;
					m_cell1ref.y = m_gridY;
					
					if (m_cell1ref.x >= 0 && m_cell1ref.x < manager.m_gridWidth)
					{
						if (manager.CellIsClear(m_cell1ref.x, m_cell1ref.y))
						{
							m_cell1Pos = new Vector3(m_cell1ref.x, m_cell1ref.y, 0.0f);
							m_state.SetSub((int) eSubState.Confined);
						}
					}
				}
				break;
				
			case eSubState.Confined:
				m_snapX = m_gridX;
				m_snapY = m_gridY;
				
				tChemicalObj targetCell0 = manager.GetCell(m_gridX, m_gridY);
				tChemicalObj targetCell1 = manager.GetCell(m_cell1ref.x, m_cell1ref.y);
				
				Vector3 pos = targetCell0.transform.localPosition;
				delta = (mousePos - m_fingerOffset)- m_cell0Pos;
				// The tile is drawn |t| of the way to the neighbour. Moving right, t = 0.6 sets
				// m_snapX to the neighbour since t ≥ 0.5; t > 1 commits the move, t < 0 snaps
				// back, and both go to Reinit.
				float t = delta.x;
				
				pos.x += (targetCell1.transform.localPosition.x - targetCell0.transform.localPosition.x) * Mathf.Abs(t);
				
				switch (m_moveDir)
				{
				case 1:
					if (t > 1.0f)
					{
						pos.x = targetCell1.transform.localPosition.x;
						SetGridPos(m_cell1ref.x, m_cell1ref.y);
						m_state.SetSub((int) eSubState.Reinit);
					}
					else if (t < 0.0f)
					{
						pos.x = targetCell0.transform.localPosition.x;
						m_state.SetSub((int) eSubState.Reinit);
					}
					
					m_snapX = (t < 0.5f) ? m_gridX : m_cell1ref.x;
					break;
					
				case -1:
					if (t < -1.0f)
					{
						pos.x = targetCell1.transform.localPosition.x;
						SetGridPos(m_cell1ref.x, m_cell1ref.y);
						m_state.SetSub((int) eSubState.Reinit);
					}
					else if (t > 0.0f)
					{
						pos.x = targetCell0.transform.localPosition.x;
						m_state.SetSub((int) eSubState.Reinit);
					}
					
					m_snapX = (t > -0.5f) ? m_gridX : m_cell1ref.x;
					break;
				}
				
				transform.localPosition = pos;
			
				break;
			}
		}
	}
	
	/// <summary>
	/// A slide released past halfway lands in the neighbour because m_snapX already names it.
	/// </summary>
	void OnTargetReleased()
	{
		if (m_snapX != -1)
		{
			tChemicalGameManager	manager = tChemicalGameManager.Get();
			tChemicalObj gridCell = manager.GetCell(m_snapX, m_snapY);
			
			transform.localPosition = gridCell.transform.localPosition;
			
			SetGridPos(m_snapX, m_snapY);
		}
	}
	
	void CheckForFall()
	{
		tChemicalGameManager.Get().CheckForFall();
	}
	
	void CheckForJoin()
	{
		tChemicalGameManager.Get().CheckForJoin();
	}
	
	/// <summary>
	/// Joining stops dragging, lets go of the tile if held by resetting tButton's state, and starts
	/// Explode.
	/// </summary>
	public void Joined(bool bJoined)
	{
		m_bJoined = bJoined;
		
		if (bJoined)
		{
			m_bDragable = false;
			
			if ((tChemicalGameManager.Get().m_mouseOnObj != null) && (tChemicalGameManager.Get().m_mouseOnObj == this))
			{
 				m_state.SetMain((int) eState.Idle);
				tChemicalGameManager.Get().m_mouseOnObj = null;
			}
			
			m_objState.SetMain((int) eObjState.Explode);
		}
	}
	
	/// <summary>
	/// Like a join, a fall lets go of a held tile before the Fall state begins.
	/// </summary>
	public void Fall(bool bFall)
	{
		m_bFalling = bFall;
		
		if (bFall == true)
		{
			if ((tChemicalGameManager.Get().m_mouseOnObj != null) && (tChemicalGameManager.Get().m_mouseOnObj == this))
			{
 				m_state.SetMain((int) eState.Idle);
				tChemicalGameManager.Get().m_mouseOnObj = null;
			}
			
			tSound.Get().PlayLevelSFX(tLevelSound.eSfx.WhatsAppNotify, tSound.Priority.Med);
			m_objState.SetMain((int) eObjState.Fall);
		}
	}
	
	/// <summary>
	/// In the editor every piece drags and none receives; in play only tiles drag, only cells
	/// receive, and the piece stays hidden until StartPlay. Tiles take their colour from
	/// m_colours[m_subType].
	/// </summary>
	public void Setup(bool bEditor)
	{
		name = "Target";
		
		switch (m_objType)
		{
		case eObjType.Cell:
			m_bDragable = false;
			m_bDropable = true;
			break;
			
		case eObjType.Wall:
			m_bDragable = false;
			m_bDropable = false;
			break;
			
		case eObjType.Tile:
			m_bDragable = true;
			m_bDropable = false;
			
			m_colourObj.renderer.material.SetColor("_Color", tChemicalGameManager.Get().m_colours[m_subType]);
			break;
		}
		
		if (bEditor)
		{
			m_bCanDrag = true;
			m_bCanReceive = false;
		}
		else
		{
			m_bCanDrag = m_bDragable;
			m_bCanReceive = m_bDropable;
			Show(false);
		}
	}
	
	public void SetGridPos(int x, int y)
	{
		m_gridX = x;
		m_gridY = y;
	}
	
	public void Show(bool bShow)
	{
		gameObject.SetActiveRecursively(bShow);
	}
	
	public static string GetObjTypeString(eObjType objType)
	{
		return m_typeNames[(int) objType];
	}
	
	/// <summary>
	/// Returns Max for an unknown name.
	/// </summary>
	public static eObjType GetObjTypeFromString(string typeString)
	{
		for (int i = 0; i < m_typeNames.Length; i++)
		{
			if (typeString == m_typeNames[i])
			{
				return (eObjType) i;
			}
		}
		
		return eObjType.Max; 
	}
}
