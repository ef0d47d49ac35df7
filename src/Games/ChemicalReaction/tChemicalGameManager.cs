/*
 * Runs a tile-matching puzzle on a grid. SetupLevel builds cell objects spread across the
 * m_gridCells box collider and spawns walls and tiles from comma-separated "Obj" lines, hidden
 * until Play moves the state machine to StartPlay, which shows them and starts the timer. Each
 * frame the pointer is raycast into fractional grid coordinates; in Playing a press picks the tile
 * under it and tracks it until release, and each drop from tButtonManager triggers fall and join
 * passes. Two same-subtype tiles touching vertically or horizontally are both flagged as joined.
 * The level completes once m_objs holds no live tile, and CreateSaveBuffer writes the same line
 * format SetupLevel reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class tChemicalGameManager : MonoBehaviour
{
	/// <summary>
	/// Idle has no case in Update, so nothing happens until Play sets StartPlay; Completed likewise
	/// does nothing.
	/// </summary>
	enum eState
	{
		Idle,
		StartPlay,
		Playing,
		Debounce,
		Pressed,
		Completed,
	}
	
	public int								m_gridWidth;
	public int								m_gridHeight;
	public GameObject						m_gridCells;
	public GameObject						m_gridObjs;
	public tChemicalObj						m_cellPrefab;
	public tChemicalObj[]					m_wallPrefabs;
	public tChemicalObj[]					m_tilePrefabs;
	public Color[]							m_colours;
	/// <summary>
	/// Every placed wall and tile, cells excluded; entries compare as null after Unity destroys the
	/// object, so every loop checks for null.
	/// </summary>
	private List<tChemicalObj>				m_objs = new List<tChemicalObj>();
	/// <summary>
	/// Only used to derive the drag dead zone: 0.393 × 0.2 ≈ 0.079.
	/// </summary>
	private float							m_cellSize = 0.393f;
	private int								m_gridSize;
	/// <summary>
	/// Row-major grid of cells, index y * m_gridWidth + x, rebuilt by SetupLevel.
	/// </summary>
	private tChemicalObj[]					m_cells;
	[HideInInspector]
	public Vector3							m_mouseGridPos = Vector3.zero;
	private float							m_deadZone;
	[HideInInspector]
    public tChemicalObj						m_mouseOnObj;
	tState									m_state = new tState();
	/// <summary>
	/// Set by StartPlay so only the first accepted press of a level takes a screenshot.
	/// </summary>
	bool									m_bJustStarted;
	
	public void Play()
	{
		m_state.SetMain((int) eState.StartPlay);
	}

	public float GetDeadzone()
	{
		return m_deadZone;
	}

	/// <summary>
	/// Last instance to wake; tChemicalObj reaches the manager only through Get.
	/// </summary>
	static tChemicalGameManager				s_instance = null;
	
	public static tChemicalGameManager Get()
	{
		return s_instance;
	}
	
	void Awake()
	{
		s_instance = this;
		m_deadZone = m_cellSize * 0.2f;
	}
	
	void Update()
	{
		m_state.Update();
		
		bool bPressed = Input.GetMouseButton(0);
		
		// Runs in every state so m_mouseGridPos is current whenever a press is handled.
		CalcMousePos();
		
		switch ((eState) m_state.GetMain())
		{
		case eState.StartPlay:
			switch (m_state.GetSub())
			{
			case 0:
				// StartPlay is deferred until the state's time has advanced past zero.
				if ((m_state.GetTime() > 0.0f))
				{
					StartPlay();
					m_state.SetMain((int) eState.Playing);
				}
				break;
			}
			break;
			
		case eState.Playing:
			// Presses while paused or over a UI button are ignored.
			if (bPressed && !tGlobals.Get().GamePaused() && tButtonManager.Get().m_mouseOnObj == null)
			{
				if (m_bJustStarted)
				{
					tGlobals.Get().ScreenShot(true);
					
					m_bJustStarted = false;
				}
				
				tChemicalObj mouseOn = GetMouseOnObj();
				
				if (mouseOn != null)
				{
					m_mouseOnObj = mouseOn;
					m_mouseOnObj.OnPressed();
					m_state.SetMain((int) eState.Pressed);
				}
				else
				{
					// A press on an empty cell waits in Debounce for release, so holding the
					// button doesn't retest every frame.
					m_state.SetMain((int) eState.Debounce);
				}
			}
			
			// Drops are handled only in Playing: in the editor they place or remove objects, in
			// play they trigger fall and join passes.
			if (tGameControl.Get().m_bEditing)
			{
				UpdateEditorLogic();
			}
			else
			{
				UpdateLevelLogic();
			}
			
			CheckForComplete();
			
			break;
			
		case eState.Debounce:
			if (!bPressed)
			{
				m_state.SetMain((int) eState.Playing);
			}
			break;
			
		case eState.Pressed:
			// CheckForFall, CheckForJoin and the tile's own Joined, Fall and drag-cancel code null
			// m_mouseOnObj, which lands here.
			if (m_mouseOnObj == null)
			{
				m_state.SetMain((int) eState.Debounce);	// if drag has been cancelled
			}
			else if (!bPressed)
			{
				// OnReleased is called only when the press ends normally; a tile taken by a fall
				// or join gets no release call.
				m_mouseOnObj.OnReleased();
				m_mouseOnObj = null;
				m_state.SetMain((int) eState.Playing);
			}
			break;
			
		case eState.Completed:
			break;
		}
	}
	
	/// <summary>
	/// Shows the cells and objects that Setup hid outside the editor, then starts UI, timer and
	/// music.
	/// </summary>
	public void StartPlay()
	{
		for (int i = 0; i < m_gridSize; i++)
		{
			m_cells[i].Show(true);
		}
		
		for (int i = 0; i < m_objs.Count; i++)
		{
			m_objs[i].Show(true);
		}
		tButtonManager.Get().Initialise();
		tGameControl.Get().SetTimerRunning(true);
		tSound.Get().PlayLevelMusic(tLevelSound.eMusic.ThemeTune);
		
		m_bJustStarted = true;
	}
	
	/// <summary>
	/// Raycasts up to 15 units through the 3D camera against the layers it renders, then divides
	/// the world hit point by the collider's size, so the board must be centred on the world
	/// origin. Example: board 4 wide, hit at x = 1 gives 0.5 + 0.25 = 0.75, times a 6-wide grid =
	/// 4.5, column 4. Y is flipped so row 0 is the top.
	/// </summary>
	void CalcMousePos()
	{
		Camera	camera = tGameControl.Get().m_game3DCamera;
		Vector3 screenPos = Input.mousePosition;
		
		Ray		ray = new Ray(Vector3.zero, Vector3.up);
        RaycastHit hit = new RaycastHit();
		
		ray = camera.ScreenPointToRay(screenPos);
		int mask = camera.cullingMask;
		if (Physics.Raycast(ray, out hit, 15.0f, mask))
		{
			GameObject go = hit.collider.gameObject;
			
			if (go)
			{
				Vector3 worldPos = hit.point;
				
				worldPos.x /= hit.collider.bounds.size.x;
				worldPos.y /= hit.collider.bounds.size.y;
				worldPos.x = 0.5f + worldPos.x;
				worldPos.y = 0.5f - worldPos.y;
				
				// Hits outside the unit square leave the previous grid position in place.
				if ((worldPos.x >= 0.0f) && (worldPos.x < 1.0f) && (worldPos.y >= 0.0f) && (worldPos.y < 1.0f))
				{
					worldPos.x *= m_gridWidth;
					worldPos.y *= m_gridHeight;
					
					m_mouseGridPos = worldPos;
				}
			}
		}
	}
	
	/// <summary>
	/// Truncates the pointer to a cell and returns the first tile in m_objs on it; walls never
	/// match, and null means none.
	/// </summary>
	tChemicalObj GetMouseOnObj()
	{
		tChemicalObj ret = null;
		
		int gridX = (int) m_mouseGridPos.x;
		int gridY = (int) m_mouseGridPos.y;
		
		for (int i = 0; i < m_objs.Count; i++)
		{
			tChemicalObj target = m_objs[i];
			
			if (target != null)
			{
				if (target.GetObjType() == tChemicalObj.eObjType.Tile)
				{
					if ((target.GetGridX() == gridX) && (target.GetGridY() == gridY))
					{
						ret = target;
						break;
					}
				}
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// A dropped object on a target is placed 20 units toward the camera (negative z) from that
	/// target and registered once; with no target it is unregistered and destroyed. The dropped
	/// slot is then cleared so each drop is handled once.
	/// </summary>
	void UpdateEditorLogic()
	{
		tButton target;
		
		if (tButtonManager.Get().m_droppedObject != null)
		{
			tChemicalObj obj = tButtonManager.Get().m_droppedObject.GetComponent<tChemicalObj>();
			
			if (obj != null)
			{
				target = obj.m_onTarget;
				
				if (target != null)
				{
					Vector3 pos = target.transform.position;
					
					pos.z -= 20.0f;
					obj.transform.position = pos;
					
					if (!m_objs.Contains(obj))
					{
						m_objs.Add(obj);
					}
				}
				else
				{
					if (m_objs.Contains(obj))
					{
						m_objs.Remove(obj);
					}
					
					DestroyObject(obj.gameObject);
				}
			}
			
			tButtonManager.Get().m_droppedObject = null;
		}
	}
	
	void UpdateLevelLogic()
	{
		if (tButtonManager.Get().m_droppedObject != null)
		{
			tChemicalObj obj = tButtonManager.Get().m_droppedObject.GetComponent<tChemicalObj>();
			
			// The fall pass runs first so a tile that will drop is not joined at its old cell.
			CheckForFall();
			
			if (!obj.Falling())
			{
				CheckForJoin();
			}
			
			tButtonManager.Get().m_droppedObject = null;
		}
	}
	
	/// <summary>
	/// Destroys previous objects and cells, then rebuilds. Cells are centred in the collider:
	/// size.x 3 with 6 columns gives cellWidth 0.5 and x0 = -1.5 + 0.25 = -1.25, so columns sit
	/// from -1.25 to 1.25; rows start at positive y0 and go downward.
	/// </summary>
	public void SetupLevel(string levelData)
	{
		if (m_objs.Count > 0)
		{
			for (int i = 0; i < m_objs.Count; i++)
			{
				if (m_objs[i] != null)
				{
		            DestroyObject(m_objs[i].gameObject);
				}
			}
		}
        m_objs.Clear();
		
		if (m_cells != null)
		{
			for (int i = 0; i < m_cells.Length; i++)
			{
				DestroyObject(m_cells[i].gameObject);
			}
		}
		
		m_gridSize = m_gridWidth * m_gridHeight;
		m_cells = new tChemicalObj[m_gridSize];
		
		BoxCollider collider = m_gridCells.GetComponent<BoxCollider>();
		float gridWidth = collider.size.x;
		float gridHeight = collider.size.y;
		
		float cellWidth = gridWidth / m_gridWidth;
		float cellHeight = gridHeight / m_gridHeight;
		float x0 = -(m_gridWidth * cellWidth) * 0.5f + cellWidth * 0.5f;
		float y0 = (m_gridHeight * cellHeight) * 0.5f - cellHeight * 0.5f;
		
		for (int y = 0; y < m_gridHeight; y++)
		{
			float py = y0 - y * cellHeight;
			
			for (int x = 0; x < m_gridWidth; x++)
			{
				tChemicalObj cell = (tChemicalObj) Instantiate(m_cellPrefab);
				cell.transform.parent = m_gridCells.transform;
				float px = x0 + x * cellWidth;
				cell.transform.localPosition = new Vector3(px, py, 0.0f);
				cell.SetGridPos(x, y);
				cell.Setup(false);
				SetCell(x, y, cell);
			}
		}
		
		if (levelData != null)
		{
			// Line format is Obj,<Wall|Tile>,subType,gridX,gridY; lines with any other first word
			// are skipped, an unknown type name uses the tile prefabs, and subType indexes the
			// prefab array.
			string procString = levelData.Replace("\r", string.Empty);
			string[] lines = procString.Split("\n"[0]);
			
			for (int i = 0; i < lines.Length; i++)
			{
				string[] words = lines[i].Split(","[0]);
				
				if (words[0] == "Obj")
				{
					tChemicalObj.eObjType objType = tChemicalObj.eObjType.Max;
					
					switch (words[1])
					{
					case "Wall":
						objType = tChemicalObj.eObjType.Wall;
						break;
					case "Tile":
						objType = tChemicalObj.eObjType.Tile;
						break;
					}
					
					int subType = System.Convert.ToInt32(words[2]);
					int gridX = System.Convert.ToInt32(words[3]);
					int gridY = System.Convert.ToInt32(words[4]);
					tChemicalObj cell = GetCell(gridX, gridY);
					
					tChemicalObj obj = null;
					
					switch (objType)
					{
					case tChemicalObj.eObjType.Wall:
						obj = (tChemicalObj) Instantiate(m_wallPrefabs[subType]);
						break;
						
					case tChemicalObj.eObjType.Tile:
					default:
						obj = (tChemicalObj) Instantiate(m_tilePrefabs[subType]);
						break;
					}
					
					obj.Setup(tGameControl.Get().m_bEditing);
					Vector3	pos = cell.transform.localPosition;
					obj.transform.parent = m_gridObjs.transform;
					obj.transform.localPosition = pos;
                    // Links the object and its nearest cell both ways and copies that cell's grid
                    // coordinates onto the object.
                    SnapObjectToGrid(obj);
                    m_objs.Add(obj);
				}
			}
		}
	}
	
	/// <summary>
	/// Linear search for the nearest cell by squared local distance; anything 100 units or more
	/// from every cell (squared 10000) is left unsnapped.
	/// </summary>
	public void SnapObjectToGrid(tChemicalObj obj)
	{
        float		distSq;
		float		minDistSq = 10000.0f;
		int			minIndex = -1;
		
		for (int i = 0; i < m_gridSize; i++)
		{
			Vector3 diff = obj.transform.localPosition - m_cells[i].transform.localPosition;
			distSq = diff.sqrMagnitude;
			
			if (distSq < minDistSq)
			{
				minDistSq = distSq;
				minIndex = i;
			}
		}
        
        if (minIndex != -1)
		{
			m_cells[minIndex].m_objectOn = obj;
			obj.m_onTarget = m_cells[minIndex];
			obj.SetGridPos(m_cells[minIndex].GetGridX(), m_cells[minIndex].GetGridY());
		}
	}
	
	/// <summary>
	/// No bounds check, so callers keep x in [0, m_gridWidth): x equal to the width on row 0 lands
	/// on row 1, column 0.
	/// </summary>
	void SetCell(int x, int y, tChemicalObj cell)
	{
		m_cells[(y * m_gridWidth) + x] = cell;
	}
	
	public tChemicalObj GetCell(int x, int y)
	{
		return m_cells[(y * m_gridWidth) + x];
	}
	
	/// <summary>
	/// A cell is clear when no non-dead wall or tile sits on it; off-grid coordinates are clear
	/// too, so callers check bounds themselves.
	/// </summary>
	public bool CellIsClear(int x, int y)
	{
		for (int i = 0; i < m_objs.Count; i++)
		{
			tChemicalObj target = m_objs[i];
			
			if (target != null)
			{
				if ((target.GetGridX() == x) && (target.GetGridY() == y))
				{
					if (!target.IsDead())
					{
						return false;
					}
				}
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Tests every ordered pair of resting tiles: equal subtype at distance one along a row or
	/// column marks both joined, which starts their explode. Once the outer tile is joined its
	/// remaining pairs are skipped. One sound plays if any join happened.
	/// </summary>
	public void CheckForJoin()
	{
		bool	bPlaySfx = false;
		
		for (int i = 0; i < m_objs.Count; i++)
		{
			tChemicalObj target = m_objs[i];
			
			if (target != null)
			{
				if (target.GetObjType() == tChemicalObj.eObjType.Tile)
				{
					if (target.Falling()) continue;
				}
				else continue;
				
				int x = target.GetGridX();
				int y = target.GetGridY();
				
				for (int j = 0; j < m_objs.Count; j++)
				{
					if (j == i) continue;
					
					tChemicalObj target2 = m_objs[j];
					
					if (target2 != null)
					{
						if (target2.GetObjType() == tChemicalObj.eObjType.Tile)
						{
							if (target2.Falling()) continue;
						}
						else continue;
						
						if (target.Joined()) continue;
						
						if (target.GetSubType() != target2.GetSubType())
						{
							continue;
						}
						
						int x2 = target2.GetGridX();
						int y2 = target2.GetGridY();
						
						int xd = Mathf.Abs(x - x2);
						int yd = Mathf.Abs(y - y2);
						
						if (((xd == 0) && (yd ==1)) || ((xd == 1) && (yd == 0)))
						{
							target.Joined(true);
							target2.Joined(true);
							
							bPlaySfx = true;

							// Clearing the held tile sends the Pressed state to Debounce.
							if (m_mouseOnObj && ((m_mouseOnObj == target) || (m_mouseOnObj == target2)))
							{
								m_mouseOnObj = null;
							}
						}
					}
				}
			}
		}
		
		if (bPlaySfx)
		{
			tSound.Get().PlayLevelSFX(tLevelSound.eSfx.WhatsAppNext, tSound.Priority.Med);
		}
	}
	
	/// <summary>
	/// Starts a fall for each unjoined tile whose cell below is clear; walls never fall.
	/// </summary>
	public void CheckForFall()
	{
		for (int i = 0; i < m_objs.Count; i++)
		{
			tChemicalObj target = m_objs[i];
			
			if (target != null)
			{
				if (target.GetObjType() == tChemicalObj.eObjType.Tile)
				{
					if (target.Joined()) continue;
				}
				else continue;
				
				int gridX = target.GetGridX();
				int gridY = target.GetGridY() + 1;
				
				// For a bottom-row tile the row below is off-grid and reads as clear; the fall's
				// own bounds check then ends it at once.
				if (CellIsClear(gridX, gridY))
				{
					target.Fall(true);
					
					if ((m_mouseOnObj != null) && (m_mouseOnObj == target))
					{
						m_mouseOnObj = null;
					}
				}
			}
		}
	}
	
	private void CheckForComplete()
	{
		// Completion is never checked while editing.
		if (!tGameControl.Get().m_bEditing)
		{
			bool complete = true;
			
			for (int i = 0; i < m_objs.Count; i++)
			{
				tChemicalObj target = m_objs[i];
			
				if (target != null)
				{
					if (target.GetObjType() == tChemicalObj.eObjType.Tile)
					{
						complete = false;
						break;
					}
				}
			}
			
			if (complete)
			{
				LevelComplete();
			}
		}
	}
	
	private void LevelComplete()
	{
		m_state.SetMain((int) eState.Completed);
		
		tGameControl.Get().Completed();
	}

	/// <summary>
	/// One line per object sitting on a target, using the target cell's coordinates, e.g.
	/// "Obj,Tile,2,3,5\r\n"; the type names come from GetObjTypeString.
	/// </summary>
	public string CreateSaveBuffer() 
	{
		string	ret = string.Empty;
		
		for (int i = 0; i < m_objs.Count; i++)
		{
			tChemicalObj target = m_objs[i];
			
			if (target != null)
			{
				if (target.m_onTarget != null)
				{
					ret += "Obj,";
					
					ret += tChemicalObj.GetObjTypeString(target.GetObjType());
					
					ret += "," + target.GetSubType() + ",";
					
					tChemicalObj ctarget = target.m_onTarget.GetComponent<tChemicalObj>();

					int x = ctarget.GetGridX();
					int y = ctarget.GetGridY();

					ret += x + "," + y + "\r\n";
				}
			}
		}
		
		return ret;
	}
}
