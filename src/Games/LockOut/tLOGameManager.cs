/*
 * Runs the LockOut board. SetupLevel builds a grid of cell objects and places walls, plugs,
 * sockets and locked pieces read from level text, and Update drives a play state machine every
 * frame. Each frame the mouse is raycast onto the board to give a fractional grid position, which
 * dragged plugs read. A dropped plug is handed back through m_movingPlug and m_bLockCheck; the
 * check at the end of Update locks it onto a same-coloured socket and tests whether every plug is
 * locked. CreateSaveBuffer writes the line format SetupLevel reads, and SetupLevel must run before
 * StartPlay, which shows what it created.
 */
using UnityEngine;
using System.Collections.Generic;

public class tLOGameManager : MonoBehaviour
{
	public int m_gridWidth;
	public int m_gridHeight;

	/// <summary>
	/// Parent of the grid cells, including sockets placed into the grid during play.
	/// </summary>
	public GameObject m_gridCells;
    /// <summary>
    /// Parent of the loose pieces kept in m_objs.
    /// </summary>
    public GameObject m_gridObjs;

	/// <summary>
	/// Indexed by eObjType value; element 0 is the plain cell, whose box collider also sets the
	/// grid spacing.
	/// </summary>
	public tLOObj[] m_objPrefabs;

	/// <summary>
	/// Indexed by colour number, so every piece's colour number must be a valid index here.
	/// </summary>
	public Color[] m_colours;

	/// <summary>
	/// Width times height, recomputed by SetupLevel.
	/// </summary>
	int m_gridSize;

	/// <summary>
	/// One object per grid square, in row-major order: index = y * m_gridWidth + x.
	/// </summary>
	tLOObj[] m_cells;

	/// <summary>
	/// Pieces not held in m_cells. In play these are the walls, plugs and locked pieces; in the
	/// editor, every loaded or dropped piece.
	/// </summary>
	List<tLOObj>  m_objs = new List<tLOObj>();

	/// <summary>
	/// Fraction of a cell the finger must travel before a dragged plug picks a direction; Awake
	/// sets it to 0.3.
	/// </summary>
	float m_deadZone;

    /// <summary>
    /// Set when a plug has been released; the end of Update consumes it together with m_movingPlug.
    /// </summary>
    [HideInInspector]
    public bool m_bLockCheck;

    /// <summary>
    /// The plug being dragged or just dropped; tLOObj writes it on every dragging frame.
    /// </summary>
    [HideInInspector]
    public tLOObj m_movingPlug;

    /// <summary>
    /// The piece held in the Pressed state; a plug clears it when a drag runs far off.
    /// </summary>
    [HideInInspector]
    public tLOObj m_mouseOnObj;

    /// <summary>
    /// Fractional grid position of the mouse, with the top-left cell at 0,0; it keeps its last
    /// value whenever the raycast misses the board.
    /// </summary>
    [HideInInspector]
    public Vector3 m_mouseGridPos = Vector3.zero;

    // state
    enum eState
    {
        Idle,
        StartPlay,
        Playing,
        Debounce,
        Pressed,
		Completed,
    }

    /// <summary>
    /// Holds the eState main state plus a sub step and the time spent in the state.
    /// </summary>
    tState m_state = new tState();

    /// <summary>
    /// Makes the first press after play starts trigger a screenshot.
    /// </summary>
    bool m_bJustStarted;

    public void Play()
    {
        // Only queues the start; StartPlay itself runs from Update once the state's timer is above
        // zero.
        m_state.SetMain((int)eState.StartPlay);
    }

    public float GetDeadzone()
    {
        return( m_deadZone);
    }

    public void LockCheck()
    {
        m_bLockCheck = true;
    }

    // design pattern
    static tLOGameManager s_instance = null;
    /// <summary>
    /// Singleton access: s_instance is whichever instance ran Awake last, and is null before any
    /// has.
    /// </summary>
    public static tLOGameManager Get()
    {
        return s_instance;
    }

    // Use this for initialization
    void Awake ()
	{
		s_instance = this;

		m_deadZone = 0.3f;
	}
	
	// Update is called once per frame
	void Update ()
	{
        m_state.Update();

        bool fingDown = Input.GetMouseButton(0);

        // The mouse grid position is recalculated before the state switch, so presses and plug
        // drags this frame use a fresh position.
        CalcMousePos();

        switch ((eState)m_state.GetMain())
        {
            default:
            case eState.Idle:
                {
                    break;
                }

            case eState.StartPlay:
                {
                    switch (m_state.GetSub())
                    {
                        case 0:
                            {
                                if (m_state.GetTime() > 0.0f)
                                {
                                    StartPlay();
                                    m_bJustStarted = true;
                                    m_state.SetMain((int)eState.Playing);
                                }

                                break;
                            }
                    }
                    break;
                }


            case eState.Playing:
                {
                    switch (m_state.GetSub())
                    {
                        case 0:
                            {
                                // Sub step 0 starts the timer and then advances, so this runs once
                                // on entering the sub step rather than every frame.
                                tGameControl.Get().SetTimerRunning(true);
                                m_state.IncSub();

                                break;
                            }
                    }

                    // A press is taken only when the game is not paused and tButtonManager holds
                    // no object, so a panel drag and a board press do not both fire.
                    if (fingDown && !tGlobals.Get().GamePaused() && tButtonManager.Get().m_mouseOnObj == null)
                    {
                        if (m_bJustStarted)
                        {
                            tGlobals.Get().ScreenShot(true);
                            m_bJustStarted = false;
                        }

                        // A press on a piece goes to Pressed. A press on empty board goes to
                        // Debounce, which waits for release so a held finger is not re-tested each
                        // frame.
                        tLOObj thing = GetMouseOnObj();
                        if(thing != null)
                        {
                            m_mouseOnObj = thing;
                            m_mouseOnObj.OnPressed();
                            m_state.SetMain((int)eState.Pressed);
                        }
                        else
                        {
                            m_state.SetMain((int)eState.Debounce);
                        }
                    }

                    // Drop handling only happens while in Playing.
                    UpdateLevelLogic();

                    break;
                }

            case eState.Debounce:
                {
                    if( !fingDown )
                    {
                        m_state.SetMain((int)eState.Playing);
                    }
                    break;
                }

            case eState.Pressed:
                {
                    // The pressed object can be cleared elsewhere, as a plug does when dragged far
                    // away; this ends the press without calling OnReleased.
                    if (m_mouseOnObj == null)
                    {
                        m_state.SetMain((int)eState.Playing);
                    }
                    else
                    {
                        if (!fingDown)
                        {
                            m_mouseOnObj.OnReleased();
                            m_mouseOnObj = null;
                            m_state.SetMain((int)eState.Playing);
                        }
                    }
                    break;
                }

            case eState.Completed:
                {
                    break;
                }
        } 

		// if there is something to check, then check it here
		if(m_bLockCheck)
		{
			// The lock check uses the plug's own grid cell: it locks only when that cell is a
			// Socket with the same colour number, then checks for completion. Either way, the plug
			// and the flag are cleared, but only outside the editor; while editing, or with no
			// plug set, the flag stays raised.
			if(m_movingPlug != null)
			{
				if( !tGameControl.Get().m_bEditing )
				{
					int gridX = m_movingPlug.GetGridX();
					int gridY = m_movingPlug.GetGridY();
		            
					tLOObj cell = GetCell(gridX, gridY);
					if(cell.GetObjType() == tLOObj.eObjType.Socket)
					{
						int socketCol = cell.GetColourNumber();
						if(socketCol == m_movingPlug.GetColourNumber())
						{
							m_movingPlug.LockIntoPlace();
							CheckForComplete();
						}
					}
					m_movingPlug = null;
					m_bLockCheck = false;
				}
			}
		}
	}

    /// <summary>
    /// Reveals the cells and pieces that Setup(false) hid, resets the drag hand-off, and starts the
    /// timer and music; it needs the grid from SetupLevel.
    /// </summary>
    public void StartPlay()
    {
        // show all cells
        for (int i = 0; i < m_gridSize; i++)
        {
            m_cells[i].Show(true);
        }

        // and any objects
        for (int i = 0; i < m_objs.Count; i++)
        {
            m_objs[i].Show(true);
        }

        // kick off the side buttons:
        tButtonManager.Get().Initialise();

        m_movingPlug = null;
        m_bLockCheck = false;
        tGameControl.Get().SetTimerRunning(true);

        tSound.Get().PlayLevelMusic(tLevelSound.eMusic.ThemeTune );
    }

    /// <summary>
    /// Casts a ray from the game camera through the mouse, up to 15 units long, against the
    /// camera's culling layers.
    /// </summary>
    void CalcMousePos()
    {
        Camera cam = tGameControl.Get().m_game3DCamera;

        Vector3 screenPos = Input.mousePosition;

        Ray ray = new Ray(Vector3.zero, Vector3.up);
        RaycastHit hit = new RaycastHit();
        ray = cam.ScreenPointToRay(screenPos);

        LayerMask mask = cam.cullingMask;
        if (Physics.Raycast(ray, out hit, 15, mask) == true)
        {
            GameObject go = hit.collider.gameObject;
            if (go)
            {
                // The hit point is divided by the collider's size with no offset, so the board is
                // treated as centred on the world origin. Then x is shifted and y flipped so the
                // top-left corner is 0,0. Example: collider 8 wide, 8 columns, hit x = -3.5 gives
                // -0.4375, then 0.0625, then 0.5, which is column 0. Points outside the 0 to 1
                // range leave m_mouseGridPos unchanged.
                Vector3 cp = hit.point;

                // calc grid pos (TL = 0,0)
                cp.x /= hit.collider.bounds.size.x;
                cp.y /= hit.collider.bounds.size.y;

                cp.x = 0.5f + cp.x;
                cp.y = 0.5f - cp.y;

                if (cp.x >= 0.0f && cp.x < 1.0f && cp.y >= 0.0f && cp.y < 1.0f)
                {
                    cp.x *= (float)m_gridWidth;
                    cp.y *= (float)m_gridHeight;

                    m_mouseGridPos = cp;
                }
            }
        }
    }

    /// <summary>
    /// Truncates the mouse grid position to a cell and returns the first piece in m_objs standing
    /// there, or null; cells in m_cells, such as sockets, are never returned.
    /// </summary>
    tLOObj GetMouseOnObj()
    {
        tLOObj outObj = null;

        // get mouse Grid Pos
        int ix = (int)m_mouseGridPos.x;
        int iy = (int)m_mouseGridPos.y;

        // check against all target objects
        for( int i = 0; i < m_objs.Count; i++ )
        {
            tLOObj lo = m_objs[i];
            if( lo != null )
            {
                if( lo.GetGridX() == ix && lo.GetGridY() == iy )
                {
                    outObj = lo;
                    break;
                }
            }
        }

        return(outObj);
    }

	/// <summary>
	/// Consumes the drop recorded by tButtonManager, once per drop. In the editor, a piece dropped
	/// on a target is placed 2 units in front of it, snapped and listed once, while a piece dropped
	/// off the board is delisted and destroyed. In play, the dropped object is handed to the lock
	/// check at the end of Update.
	/// </summary>
	void UpdateLevelLogic()
	{
		// on editor, that means we should check if we have dragged on from the panel
		if(tButtonManager.Get().m_droppedObject != null)
		{
			tLOObj droppedObj = tButtonManager.Get().m_droppedObject.GetComponent<tLOObj>();

			if(tGameControl.Get().m_bEditing)
			{
				if( droppedObj != null)
				{
					tButton targBut = droppedObj.m_onTarget;
					if(targBut != null)
					{
						Vector3 tpos = targBut.transform.position;
						tpos.z -= 2.0f;
						droppedObj.transform.position = tpos;
						SnapObjectToGrid(droppedObj);

						if(m_objs.Contains(droppedObj) == false)
						{
							m_objs.Add(droppedObj);
						}
					}
					else
					{
						// get rid of it
						if( m_objs.Contains(droppedObj))
						{
							m_objs.Remove(droppedObj);
						}

						Destroy(droppedObj.gameObject);

					}

					// clear empties
					for( int i = 0; i < m_objs.Count; i++)
					{
						// Sweeps out pieces that lost their cell, for example when another piece
						// was snapped onto it; i is stepped back after RemoveAt so the next entry
						// is not skipped.
						if( m_objs[i] != null )
						{
							if( m_objs[i].m_onTarget == null)
							{
								tLOObj thing = m_objs[i];
								m_objs.RemoveAt(i);
								i--;
								Destroy( thing.gameObject);
							}
						}
					}
				}
			}
			else
			{
				m_movingPlug = droppedObj;
				m_bLockCheck = true;
			}

			// Cleared so the same drop is not handled again next frame.
			tButtonManager.Get().m_droppedObject = null;
		}
	}

	/// <summary>
	/// Rebuilds the board from scratch: destroys old pieces and cells, lays out a fresh grid of
	/// plain cells, applies each line of levelData, then turns every cell still plain into floor.
	/// </summary>
	public void SetupLevel(string levelData)
	{
        // clear old level
        if (m_objs.Count > 0)
        {
            for(int i = 0; i < m_objs.Count; i++)
            {
                Destroy(m_objs[i].gameObject);
            }
        }
        m_objs.Clear();

        if (m_cells != null)
        {
            for (int i = 0; i < m_cells.Length; i++)
            {
                Destroy(m_cells[i].gameObject);
            }
        }




        // make a grid of tles
		m_gridSize = m_gridWidth*m_gridHeight;
		m_cells = new tLOObj[m_gridSize];

        BoxCollider bc = m_objPrefabs[0].GetComponent<BoxCollider>();
        float sizeX = bc.size.x;
        float sizeY = bc.size.y;

        // Cells are spaced by the prefab collider size and centred on the parent, with row 0 at
        // the top. Example: 4 columns of size 1 gives basePosX = -2 + 0.5 = -1.5, so columns sit
        // at -1.5, -0.5, 0.5 and 1.5.
        float basePosX = -(m_gridWidth * sizeX) * 0.5f + (sizeX * 0.5f);
        float basePosY = ((float)m_gridHeight * sizeY) * 0.5f - (sizeY * 0.5f);

        for (int y = 0; y < m_gridHeight; y++)
		{
            float posY = basePosY - ((float)y * sizeY);

            for (int x = 0; x < m_gridWidth; x++)
			{
                tLOObj pfabObj = (tLOObj)Instantiate(m_objPrefabs[0]);
				pfabObj.transform.parent = m_gridCells.transform;

                float posX = basePosX + ((float)x * sizeX);

                pfabObj.transform.localPosition = new Vector3(posX, posY, 0.0f);

				pfabObj.SetGridPos(x,y);
                pfabObj.Setup(false);


				SetCell(x,y, pfabObj);
			}
		}

		// load and deploy the data
        if (levelData != null)
        {
            // Line endings are normalised to LF. Each line reads Obj,Type,colour,x,y; lines whose
            // first field is not Obj, such as a trailing empty line, are skipped.
            string newBuff = levelData.Replace("\r", string.Empty);
            string[] levelLines = newBuff.Split(new char[] { '\n' });
            for (int i = 0; i < levelLines.Length; i++)
            {
                string[] elements = levelLines[i].Split(new char[] { ',' });
                if (elements[0] == "Obj")
                {
                    // parse the object, placing it on the map, 
                    tLOObj.eObjType type = tLOObj.eObjType.Max;

                    switch (elements[1])
                    {
						case "Wall":
						{
							type = tLOObj.eObjType.Wall;
						}
						break;
						
						case "Plug":
						{
							type = tLOObj.eObjType.Plug;
						}
						break;
						
						case "Socket":
						{
							type = tLOObj.eObjType.Socket;
						}
						break;

						case "Locked":
						{
							type = tLOObj.eObjType.Locked;
						}
						break;
					}

					// Convert.ToInt32 throws on a non-numeric field, and x and y must lie inside
					// the grid for GetCell.
					int colNum = System.Convert.ToInt32(elements[2]);
					int gridX = System.Convert.ToInt32(elements[3]);
					int gridY = System.Convert.ToInt32(elements[4]);

					tLOObj baseObj = GetCell(gridX, gridY);

					tLOObj newObj = (tLOObj)Instantiate(m_objPrefabs[(int)type]);

					newObj.SetColourNumber(colNum);

                    newObj.Setup(false);

					// The piece is positioned at the plain cell already built for its grid square.
					Vector3 newPos = baseObj.transform.localPosition;

					// if we are in editor - we can only have on screen objects
					if(tGameControl.Get().m_bEditing)
					{
						// make sure z is infront
						newPos.z -= 2.0f;
						// In the editor every piece stays loose in front of the grid, draggable
						// and refusing drops.
						newObj.transform.parent = m_gridObjs.transform;
                        newObj.transform.localPosition = newPos;
                        SnapObjectToGrid(newObj);

						newObj.m_bCanReceive = false;
						newObj.m_bCanDrag = true;

						m_objs.Add(newObj);
					}
					else
					{
						// if we are in game, then we want to put the items into proper slots...
						if(newObj.IsDropable())
						{
							// into the grid
                            newObj.transform.parent = m_gridCells.transform;
                            // Drop-accepting pieces, in practice sockets, take over the plain
                            // cell's slot in m_cells, so the lock check finds them with GetCell.
                            newObj.transform.localPosition = newPos;


                            // turn old pointer object off
                            Destroy(baseObj.gameObject);

                            // place new object in grid
                            SetCell(gridX, gridY, newObj);
						}
						else
						{
							// Walls, plugs and locked pieces stay loose in m_objs and are linked
							// to their cell by SnapObjectToGrid.
							newObj.transform.parent = m_gridObjs.transform;
                        	newObj.transform.localPosition = newPos;
                        	SnapObjectToGrid(newObj);

							m_objs.Add(newObj);
						}
					}
                }
            }
        }

		// finally convert the 'unset' cell pointers to flooring
		for(int i = 0; i < m_cells.Length; i++)
		{
			// Any square still holding a plain cell becomes floor at the same place. Because
			// SnapObjectToGrid ran before this pass, the link from a piece snapped onto the plain
			// cell is carried over and pointed back at the floor.
			tLOObj test = m_cells[i];
			if(test.GetObjType() == tLOObj.eObjType.Cell)
			{
				tLOObj newObj = (tLOObj)Instantiate(m_objPrefabs[(int)tLOObj.eObjType.Floor]);
				newObj.transform.parent = test.transform.parent;
                newObj.transform.localPosition = test.transform.localPosition;
				newObj.SetGridPos(test.GetGridX(), test.GetGridY());
				newObj.m_objectOn = test.m_objectOn;
				if (newObj.m_objectOn != null)
				{
					newObj.m_objectOn.m_onTarget = newObj;
				}

				Destroy(test.gameObject);

				m_cells[i] = newObj;
			}
		}
	}

    /// <summary>
    /// Links obj to the cell whose local position is nearest by squared distance; a cell farther
    /// than 100 units (squared distance 10000) is never chosen, leaving obj unlinked. The cell's
    /// previous occupant loses its target, cell and obj then point at each other, and obj takes the
    /// cell's grid position.
    /// </summary>
    public void SnapObjectToGrid(tLOObj obj)
    {
        // case of single pixel 'inside'
        float bestDist = 10000;
        int index = -1;
        for( int i = 0; i < m_gridSize; i++)
        {
            Vector3 delta = obj.transform.localPosition - m_cells[i].transform.localPosition;
            float distSqr = delta.sqrMagnitude;
            if( distSqr < bestDist )
            {
                bestDist = distSqr;
                index = i;
            }
        }

        if (index != -1)
        {
            // move pointer
            tButton oldLink = m_cells[index].m_objectOn;
            if( oldLink != null)
            {
                oldLink.m_onTarget = null;
            }
            m_cells[index].m_objectOn = obj;

            // update grid data
            obj.m_onTarget = m_cells[index];

            // make sure we have real grid position
            obj.SetGridPos(m_cells[index].GetGridX(), m_cells[index].GetGridY());
        }
    }

    /// <summary>
    /// Row-major indexing with no bounds check: in a 6-wide grid, (2,3) is index 20.
    /// </summary>
    void SetCell(int x, int y, tLOObj cell)
    {
        m_cells[y * m_gridWidth + x] = cell;
    }

	public tLOObj GetCell(int x, int y)
	{
		return( m_cells[y * m_gridWidth + x] );
	}

	/// <summary>
	/// Only pieces in m_objs block a square, so sockets and floor cells count as clear.
	/// </summary>
	public bool CellIsClear(int x, int y)
	{
		for(int i = 0; i < m_objs.Count; i++)
		{
			tLOObj testObj = m_objs[i];
			if( testObj != null)
			{
				if(testObj.GetGridX() == x && testObj.GetGridY() == y )
				{
					return(false);
				}
			}
		}
		return(true);
	}

	/// <summary>
	/// The level is complete when no plug in m_objs is unlocked; a level with no plugs would pass
	/// too. Only the lock check calls this, right after a plug locks.
	/// </summary>
	void CheckForComplete()
	{
		// if we are in editor - then we are not going to check for completetion
		if(! tGameControl.Get().m_bEditing )
		{
			// check for any plugs in a not connected state
			bool bFullyConnected = true;
			for(int i = 0; i < m_objs.Count; i++)
			{
				tLOObj currObj = m_objs[i];
				if( currObj != null)
				{
					if(currObj.GetObjType() == tLOObj.eObjType.Plug)
					{
						if(! currObj.IsLocked())
						{
							bFullyConnected = false;
							break;
						}
					}
				}
			}

			if(bFullyConnected)
			{
				LevelComplete();
			}

		}
	}

	/// <summary>
	/// Completed ignores input, so no further presses are handled.
	/// </summary>
	void LevelComplete()
	{
		m_state.SetMain((int)eState.Completed);
		tGameControl.Get().Completed();
	}

    /// <summary>
    /// Writes cells before loose pieces; plain and floor cells produce nothing, so from m_cells
    /// only sockets and any other placed pieces are saved.
    /// </summary>
    public string CreateSaveBuffer()
    {
        string outBuff = string.Empty;
        for( int i = 0; i < m_gridSize; i++)
        {
			outBuff += GetObjectString(m_cells[i]);
        }

        for (int i = 0; i < m_objs.Count; i++)
        {
			outBuff += GetObjectString(m_objs[i]);
        }

        return( outBuff );
    }


	/// <summary>
	/// Produces one CRLF-terminated line in the format SetupLevel parses, such as Obj,Plug,2,3,1,
	/// or an empty string for null, plain or floor objects. names is indexed by eObjType, and a
	/// linked piece writes its cell's grid position rather than its own.
	/// </summary>
	string GetObjectString(tLOObj obj)
	{
        string[] names = new string[]{"Cell", "Wall", "Plug", "Socket", "Locked"};
        string buff = string.Empty;
        if (obj != null)
        {
            if (obj.GetObjType() != tLOObj.eObjType.Cell && obj.GetObjType() != tLOObj.eObjType.Floor)
            {
                buff += "Obj," + names[(int)obj.GetObjType()] + ",";
                buff += obj.GetColourNumber() + ",";

				// default
				int gridX = obj.GetGridX();
				int gridY = obj.GetGridY();
				
				if(obj.m_onTarget != null)
				{
					tLOObj onCell = obj.m_onTarget.GetComponent<tLOObj>();
					gridX = onCell.GetGridX();
					gridY = onCell.GetGridY();
				}

				buff += gridX + "," + gridY + "\r\n";
            }
        }

		return(buff);
	}
}
