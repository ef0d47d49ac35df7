/*
 * Represents one LockOut board piece built on tButton: plain cells, floor, walls, plugs, sockets
 * and locked pieces share this type and differ by m_objType, which Setup turns into drag and drop
 * permissions. In play a dragged plug does not follow the pointer freely. Instead it reads the
 * manager's mouse grid position, chooses a direction once past the dead zone, slides
 * proportionally toward a clear neighbouring cell, and then commits or reverts. It names itself as
 * the manager's m_movingPlug so a socket match can be tested on release, and LockIntoPlace freezes
 * it.
 */
using UnityEngine;

public class tLOObj : tButton
{
	public enum eObjType
	{
		Cell,
		Wall,
		Plug,
		Socket,
		Locked,
		Floor,		// this is only for display purposes - and will be genned from Cell type at run time
		/// <summary>
		/// Count of types and the unset default; SetupLevel's prefab array is indexed by these
		/// values.
		/// </summary>
		Max
	}

    /// <summary>
    /// Plays the connect animation when a plug locks.
    /// </summary>
    public Animation m_animObj;
    /// <summary>
    /// Renderers tinted by SetColourNumber.
    /// </summary>
    public Renderer[] m_materialObj;

	/// <summary>
	/// Permissions set by Setup according to type; in play they become m_bCanDrag and
	/// m_bCanReceive.
	/// </summary>
	[HideInInspector]
	bool m_bDragable;
	bool m_bDropable;

	/// <summary>
	/// Index into the manager's m_colours.
	/// </summary>
	int m_colourNumber;
    /// <summary>
    /// Grid cell the piece currently belongs to; a committed slide updates it.
    /// </summary>
    public int m_gridX;
    public int m_gridY;


    /// <summary>
    /// Finger position minus start cell, taken on the first drag frame so the piece does not jump
    /// to the finger.
    /// </summary>
    Vector3 m_fingerOffset;

    /// <summary>
    /// Grid coordinates of the cell the current slide starts from, and below, of its target cell.
    /// </summary>
    [HideInInspector]
    public Vector3 m_cell0Pos;
    [HideInInspector]
    public Vector3 m_cell1Pos;

    /// <summary>
    /// Slide direction: 0 is y-1, 1 is x+1, 2 is y+1, 3 is x-1, and -1 is none; since row 0 is the
    /// top, 0 is up on screen.
    /// </summary>
    int m_moveDir;

    public eObjType m_objType = eObjType.Max;
    /// <summary>
    /// Cell to land on if released mid-slide; -1 means none, and OnTargetReleased then leaves the
    /// piece where it is.
    /// </summary>
    int m_snapX = -1;
    int m_snapY = -1;

    /// <summary>
    /// dx,dy pairs per direction, read at m_moveDir * 2; direction 1 gives (1,0).
    /// </summary>
    static int[] s_moveDeltas = new int[] { 0, -1, 1, 0, 0, 1, -1, 0 };
    /// <summary>
    /// Neighbouring cell targeted by the current slide.
    /// </summary>
    [HideInInspector]
    public IVector2 m_cell1ref = new IVector2();

	/// <summary>
	/// Set by LockIntoPlace and cleared by Setup; CheckForComplete waits for every plug to have it.
	/// </summary>
	bool m_bLocked;

	public eObjType GetObjType()
	{
		return(m_objType);
	}
	
	public int GetGridX()
	{
		return(m_gridX);
	}

	public int GetGridY()
	{
		return(m_gridY);
	}

	public bool IsDragable()
	{
		return(m_bDragable);
	}

	public bool IsDropable()
	{
		return(m_bDropable);
	}

	public bool IsLocked()
	{
		return(m_bLocked);
	}

	/// <summary>
	/// Sub steps of tButton's m_state used while a plug is dragged in play.
	/// </summary>
	enum eSubState
	{
		Init,
		Reinit,
		Hover,
		Confined
	}

    /// <summary>
    /// The editor keeps tButton's free dragging; in play the piece slides between grid cells
    /// instead.
    /// </summary>
    public override void UpdateDragging()
    {
		// if we are editing, then ignore check for obj manager pluggin...
		if(tGameControl.Get().m_bEditing)	
		{
			// do nothing different
			base.UpdateDragging();
		}
		else
		{
	        // Naming itself every frame lets the manager find this plug when the drop arrives.
	        // fpos shifts the mouse grid position by half a cell so a cell's centre is a whole
	        // number: the centre of cell (2,1) reads 2.5,1.5 and gives 2,1.
	        tLOGameManager gm = tLOGameManager.Get();

	        // advertise the fact we are in manip mode
	        gm.m_movingPlug = this;

	        // convert finger pos to grid pos. - to get fraction
	        Vector3 fpos = gm.m_mouseGridPos - new Vector3(0.5f, 0.5f, 0.0f);

	        switch ((eSubState)m_state.GetSub())
	        {
				default:
					{
						break;
					}

	            case eSubState.Init:
	                {
	                    // first frame - we calculate offset to 'snap' shape to where the finger is
	                    m_cell0Pos = new Vector3(m_gridX, m_gridY, 0.0f);

	                    // Example: piece at (2,1) with the finger at fpos (2.2, 1.0) gives an
	                    // offset of (0.2, 0), so the finger's grip point stays fixed.
	                    m_fingerOffset = fpos - m_cell0Pos;

	                    m_state.SetSub((int)eSubState.Reinit);
	                    break;
	                }

	            case eSubState.Reinit:
	                {
	                    // Re-arms after each commit or revert: no snap target, the current cell as
	                    // the new start, and a sound for the step.
	                    m_snapY = m_snapX = -1;

	                    m_cell0Pos = new Vector3(m_gridX, m_gridY, 0.0f);

	                    tSound.Get().PlayLevelSFX( tLevelSound.eSfx.WhatsAppNotify, tSound.Priority.Med );
	                    m_state.SetSub((int)eSubState.Hover);
	                    break;
	                }


	            case eSubState.Hover:
	                {
	                    // we are moving around in our initial cell - waiting to stray over a new cell
	                    Vector3 delta = fpos - m_fingerOffset - m_cell0Pos;

	                    // check for finger strayed
	                    if( Mathf.Abs(delta.x) > 4.0f || Mathf.Abs(delta.y) > 4.0f)
	                    {
	                        // A finger more than 4 cells from the start ends the drag: it requests
	                        // a lock check, switches the button to DragReleased and clears the
	                        // manager's pressed piece. The rest of this step still runs this
	                        // frame.
	                        tLOGameManager.Get().LockCheck();
	                        m_state.SetMain((int)tButton.eState.DragReleased);
	                        tLOGameManager.Get().m_mouseOnObj = null;
	                    }



	                    // Direction follows the larger axis of delta, with ties going vertical,
	                    // and must pass the dead zone. Example: delta (0.5, 0.1) with dead zone
	                    // 0.3 gives direction 1.
	                    m_moveDir = -1;
	                    if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
	                    {
	                        // side move
	                        float deadZone = gm.GetDeadzone();
	                        if (delta.x > deadZone)
	                        {
	                            m_moveDir = 1;
	                        }
	                        else if (delta.x < -deadZone)
	                        {
	                            m_moveDir = 3;
	                        }
	                    }
	                    else
	                    {
	                        // vert move
	                        float deadZone = gm.GetDeadzone();
	                        if (delta.y > deadZone)
	                        {
	                            m_moveDir = 2;
	                        }
	                        else if (delta.y < -deadZone)
	                        {
	                            m_moveDir = 0;
	                        }
	                    }

	                    // The neighbour must be inside the grid and free of loose pieces;
	                    // otherwise the plug stays in Hover.
	                    if (m_moveDir != -1)
	                    {
	                        m_cell1ref.x = m_gridX + s_moveDeltas[m_moveDir * 2 + 0];
	                        m_cell1ref.y = m_gridY + s_moveDeltas[m_moveDir * 2 + 1];

	                        // transition to confined state
	                        if (m_cell1ref.x >= 0 && m_cell1ref.x < gm.m_gridWidth && m_cell1ref.y >= 0 && m_cell1ref.y < gm.m_gridHeight &&
	                            gm.CellIsClear(m_cell1ref.x, m_cell1ref.y))
	                        {
	                            m_cell1Pos = new Vector3(m_cell1ref.x, m_cell1ref.y, 0.0f);

	                            m_state.SetSub((int)eSubState.Confined);
	                        }
	                    }
	                    break;
	                }

	            case eSubState.Confined:
	                {
	                    // Until the slide passes halfway, the snap target is the current cell.
	                    m_snapX = m_gridX;
	                    m_snapY = m_gridY;

	                    // The plug is placed at the start cell plus the fraction |proportion| of
	                    // the gap to the target cell.
	                    tLOObj cell0 = gm.GetCell(m_gridX, m_gridY);
	                    tLOObj cell1 = gm.GetCell(m_cell1ref.x, m_cell1ref.y);

	                    // do proportional movement
	                    Vector3 posn = cell0.transform.localPosition;

	                    // check for finger revert
	                    Vector3 delta = fpos - m_fingerOffset - m_cell0Pos;

	                    // In every direction, a finger past 0.8 of a cell toward the target
	                    // commits: the plug moves there, takes its grid position and re-arms.
	                    // Under 0.2 it reverts to the start; in between it stays partway, and the
	                    // snap target flips at 0.5. Directions 0 and 3 test negative values.
	                    // Example: direction 0 with delta.y = -0.6 shows the plug 60% of the way
	                    // and snaps to the target on release.
	                    switch (m_moveDir)
	                    {
	                        case 0:
	                            {
	                                float proportion = delta.y;
	                                posn.y += (cell1.transform.localPosition.y - cell0.transform.localPosition.y) * Mathf.Abs(proportion);

	                                if (proportion < -0.8f)
	                                {
	                                    // snap in place and re-initialise
	                                    posn.y = cell1.transform.localPosition.y;
		                                SetGridPos( m_cell1ref.x, m_cell1ref.y );

	                                    m_state.SetSub((int)eSubState.Reinit);
	                                }
	                                else if (proportion > -0.2f)
	                                {
	                                    // revert to original position
	                                    posn.y = cell0.transform.localPosition.y;
	                                    m_state.SetSub((int)eSubState.Reinit);
	                                }

		                            m_snapY = (proportion > -0.5f) ? m_gridY : m_cell1ref.y;
	                                break;
	                            }

	                        case 1:
	                            {
	                                float proportion = delta.x;
	                                posn.x += (cell1.transform.localPosition.x - cell0.transform.localPosition.x) * Mathf.Abs(proportion);

	                                if (proportion > 0.8f)
	                                {
	                                    // snap in place and re-initialise
	                                    posn.x = cell1.transform.localPosition.x;
		                                SetGridPos( m_cell1ref.x, m_cell1ref.y );

	                                    m_state.SetSub((int)eSubState.Reinit);
	                                }
	                                else if (proportion < 0.2f)
	                                {
	                                    // revert to original position
	                                    posn.x = cell0.transform.localPosition.x;
	                                    m_state.SetSub((int)eSubState.Reinit);
	                                }
	                                m_snapX = (proportion < 0.5f) ? m_gridX : m_cell1ref.x;
	                                break;
	                            }

	                        case 2:
	                            {
	                                float proportion = delta.y;
	                                posn.y += (cell1.transform.localPosition.y - cell0.transform.localPosition.y) * Mathf.Abs(proportion);

	                                if (proportion > 0.8f)
	                                {
	                                    // snap in place and re-initialise
	                                    posn.y = cell1.transform.localPosition.y;
		                                SetGridPos( m_cell1ref.x, m_cell1ref.y );

	                                    m_state.SetSub((int)eSubState.Reinit);
	                                }
	                                else if (proportion < 0.2f)
	                                {
	                                    // revert to original position
	                                    posn.y = cell0.transform.localPosition.y;
	                                    m_state.SetSub((int)eSubState.Reinit);
	                                }
	                                m_snapY = (proportion < 0.5f) ? m_gridY : m_cell1ref.y;
	                                break;
	                            }
	                        case 3:
	                            {
	                                float proportion = delta.x;
	                                posn.x += (cell1.transform.localPosition.x - cell0.transform.localPosition.x) * Mathf.Abs(proportion);

	                                if (proportion < -0.8f)
	                                {
	                                    // snap in place and re-initialise
	                                    posn.x = cell1.transform.localPosition.x;
		                                SetGridPos( m_cell1ref.x, m_cell1ref.y );

	                                    m_state.SetSub((int)eSubState.Reinit);
	                                }
	                                else if (proportion > -0.2f)
	                                {
	                                    // revert to original position
	                                    posn.x = cell0.transform.localPosition.x;
	                                    m_state.SetSub((int)eSubState.Reinit);
	                                }
	                                m_snapX = (proportion > -0.5f) ? m_gridX : m_cell1ref.x;
	                                break;
	                            }
	                    }

	                    // Only x or y moves, so the plug keeps the start cell's other coordinates,
	                    // including z.
	                    transform.localPosition = posn;
	                    break;
	                }
    }
	}
	}

	/// <summary>
	/// If a Confined frame set a snap target, the piece jumps to that cell and takes its grid
	/// position; after Reinit the targets are -1 and nothing changes.
	/// </summary>
	void OnTargetReleased()
	{
		if(m_snapX != -1)
		{
            tLOGameManager gm = tLOGameManager.Get();
			tLOObj cell = gm.GetCell( m_snapX, m_snapY);
			transform.localPosition = cell.transform.localPosition;

			SetGridPos( m_snapX, m_snapY );
		}
	}





    /// CUSTOM
    public void Setup( bool bEditor)
    {
		// Every piece is renamed to Target here; callers may rename it afterwards.
		name = "Target";

        // Plain cells and sockets accept drops, walls and locked pieces are fixed, and plugs can
        // be dragged; floor and Max keep the flags they already had.
        switch (m_objType)
        {
            case eObjType.Cell:
			case eObjType.Socket:
                {
                    // grid cells or plugs
                    m_bDragable = false;
                    m_bDropable = true;
                    break;
                }

            case eObjType.Wall:
			case eObjType.Locked:
                {
                    // totally stationary
                    m_bDragable = false;
                    m_bDropable = false;
                    break;
                }

			case eObjType.Plug:
				{
                    m_bDragable = true;
                    m_bDropable = false;
					break;
				}
            default:
                break;
        }

        // In the editor any piece can be dragged and none accepts drops; in play the type's flags
        // apply, and the piece stays hidden until StartPlay shows it.
        if (bEditor)
        {
            m_bCanDrag = true;
            m_bCanReceive = false;
        }
        else
        {
            m_bCanDrag = m_bDragable;
            m_bCanReceive = m_bDropable;

			// hide it until the game is 'ready'
			Show(false);
        }

		// Each Setup clears the lock.
		m_bLocked = false;
    }

    /// <summary>
    /// Plays the lock sound and connect animation, marks the plug locked for CheckForComplete, and
    /// stops further dragging.
    /// </summary>
    public void LockIntoPlace()
    {
		tSound.Get().PlayLevelSFX( tLevelSound.eSfx.WhatsAppNext, tSound.Priority.Med );
		m_animObj.Play("connect");

		m_bLocked = true;
		m_bCanDrag = false;
    }

	/// <summary>
	/// Only the grid coordinates change; the transform is left alone.
	/// </summary>
	public void SetGridPos(int x, int y)
	{
		m_gridX = x;
		m_gridY = y;
	}

    public int GetColourNumber()
    {
        return (m_colourNumber);
    }


    /// <summary>
    /// Stores the number, except for walls, which are forced to 6 and left untinted. Plugs, sockets
    /// and locked pieces are tinted; cells and floor keep only the number.
    /// </summary>
    public void SetColourNumber(int colourNum)
    {
        m_colourNumber = colourNum;
		bool bColourable = false;

		// if we are a wall - then it must be 'dark' gray - lazy, but its 6
        switch (m_objType)
        {
			case eObjType.Cell:
			break;

            case eObjType.Wall:
                {
                    m_colourNumber = 6;
					bColourable = false;
                    break;
                }

            case eObjType.Plug:
            case eObjType.Socket:
			case eObjType.Locked:
				{
					bColourable = true;
                    break;
				}
        }


        // apply colour if matrial...
        if (bColourable)
        {
            if (m_materialObj != null)
            {
                for (int i = 0; i < m_materialObj.Length; i++)
                {
                    // _Color gets the palette colour at 80% and _TintColor at 20%, with alpha
                    // unchanged: palette (1, 0.5, 0, 1) gives (0.8, 0.4, 0, 1) and (0.2, 0.1, 0,
                    // 1). Renderer.material gives each renderer its own material instance, so
                    // pieces tint independently.
                    Color col = tLOGameManager.Get().m_colours[m_colourNumber];

					col.r *= 0.8f;
					col.g *= 0.8f;
					col.b *= 0.8f;

                    m_materialObj[i].material.SetColor("_Color", col );

					col = tLOGameManager.Get().m_colours[m_colourNumber];

					col.r *= 0.2f;
					col.g *= 0.2f;
					col.b *= 0.2f;

                    m_materialObj[i].material.SetColor("_TintColor", col );
                }
            }
        }
    }


    /// <summary>
    /// Activates or deactivates the whole object hierarchy.
    /// </summary>
    public void Show(bool bShow)
    {
        gameObject.SetActiveRecursively(bShow);
    }
}
