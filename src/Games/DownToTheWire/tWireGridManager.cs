/*
 * Runs a grid line-drawing puzzle. Level text places pairs of same-coloured terminals, and the
 * player drags from a terminal to route a line of that colour to its partner, cutting any other
 * line crossed on the way. Update drives a press, drag and release state machine. Each one-cell
 * drag step calls DrawToSquare, which swaps tWireObj pieces in m_grid and appends the cell to that
 * colour's tLinePath; CheckForComplete then tests both terminals of every path and completes the
 * level once all are joined. A timed bug appears on a random non-terminal cell, erases the line it
 * lands on, and is killed when a newly joined path passes through its cell. SetupLevel must run
 * after the Init state has built m_lineColours, because m_paths is sized from it, and in editor
 * mode drag-and-drop placement replaces drawing.
 */
using UnityEngine;
using System.Collections.Generic;

public class tWireGridManager : MonoBehaviour
{
	/// <summary>
	/// Indexed by (int) eObjType in CreateObj, so the array order must follow that enum, from
	/// Terminal at 0 to Floor at 6.
	/// </summary>
	public tWireObj [] m_objPrefabs;
	public tWireObj m_gridSquarePrefab;
	public GameObject m_cellsLayer;
	public GameObject m_objsLayer;

	/// <summary>
	/// Twelve colours built by SetupLineColours; a piece's colour number indexes this array, and
	/// its length also sets how many tLinePath slots SetupLevel allocates.
	/// </summary>
	[HideInInspector]
	public Color [] m_lineColours;
	/// <summary>
	/// Both arrays hold 18 entries, one per eLineType value; here None gets -1, Terminal 0, and the
	/// Terminal_, Line_, Corner_ and Stub_ groups of four get 1 to 4.
	/// </summary>
	public int [] m_matInds = new int [] { -1, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4 };
	/// <summary>
	/// Repeats 0 to 3 within each directional group, in the N, E, S, W order that DrawToSquare uses
	/// for its direction numbers.
	/// </summary>
	public int [] m_dirs = new int [] { 0, 0, 0, 1, 2, 3, 0, 1, 2, 3, 0, 1, 2, 3, 0, 1, 2, 3 };

	public Material [] m_lineTypeMaterials;


	/// <summary>
	/// Seconds, loaded from level data; zero keeps the bug from ever appearing.
	/// </summary>
	private float m_bugAppearTime;
	private float m_bugRemainTime;
	/// <summary>
	/// Seconds since the bug last appeared or left; reset on each bug transition and by SetupLevel.
	/// </summary>
	private float m_bugTimer;
	private eBugState m_bugState;
	/// <summary>
	/// Cell of the current bug; the bug object is never stored in m_grid, so it does not block
	/// drawing.
	/// </summary>
	private int m_bugX, m_bugY;
	private tWireObj m_bugObj;

	// Grid
	[HideInInspector]
	public tWireObj [,] m_grid;
	/// <summary>
	/// -1 until SetupLevel reads Width and Height; m_grid, indexed [x, y], holds terminals and line
	/// pieces only, with null for an empty cell, because floor tiles are not stored in it.
	/// </summary>
	private int m_gridWidth = -1;
	private int m_gridHeight = -1;
	/// <summary>
	/// Set to 5 / width by SetupLevel, so wider grids shrink every piece; a 10-wide grid gives 0.5.
	/// </summary>
	private float m_cellScale = 1.0f;
	/// <summary>
	/// Spacing between cell centres at scale 1; CreateObj multiplies it by m_cellScale.
	/// </summary>
	private float m_cellSize = 0.393f;
	/// <summary>
	/// Counts colours that received a terminal in play mode; CheckForComplete needs this many
	/// joined paths.
	/// </summary>
	private int m_numPaths;
	/// <summary>
	/// Indexed by colour number; a slot stays null when no terminal of that colour was loaded in
	/// play mode.
	/// </summary>
	private tLinePath [] m_paths;

	/// <summary>
	/// Objects placed in the editor; CreateSaveBuffer writes each one as a Terminal line.
	/// </summary>
	private List <tWireObj> m_objs = new List <tWireObj>();


	/// <summary>
	/// Cell the line head occupies while drawing.
	/// </summary>
	private IVector2 m_drawingPos = new IVector2();
	/// <summary>
	/// Cell where the current press began, compared on release.
	/// </summary>
	private IVector2 m_drawStartPos = new IVector2();
	/// <summary>
	/// -1 means no line is being drawn, and OnGridSquarePressedLocal ignores steps until a click
	/// sets a colour.
	/// </summary>
	private int m_drawingColour;
	/// <summary>
	/// Pointer position in grid units (x across, y down) plus its cell, with -1 indexes when off
	/// the grid.
	/// </summary>
	private tMousePos m_mousePos = new tMousePos();
	/// <summary>
	/// Centre of the last cell stepped to, in the same grid units, used to measure how far the drag
	/// has moved.
	/// </summary>
	private tMousePos m_lastPos = new tMousePos();

	private tState m_state = new tState();
	private static tWireGridManager s_instance = null;

	/// <summary>
	/// Debounce waits for the button to be released, so a press that was cancelled or missed the
	/// grid cannot start drawing until the player presses again. Done has no case in Update, so
	/// input handling stops after completion.
	/// </summary>
	private enum eState
	{
		Init,
		StartPlay,
		Playing,
		Debounce,
		Pressed,
		Done,
	};

	public enum eLineType
	{
		None,
		Terminal,
		Terminal_N,
		Terminal_E,
		Terminal_S,
		Terminal_W,
		Line_N,
		Line_E,
		Line_S,
		Line_W,
		Corner_NE,
		Corner_ES,
		Corner_SW,
		Corner_WN,
		Stub_N,
		Stub_E,
		Stub_S,
		Stub_W,
	}


	/// <summary>
	/// Only schedules the start; the StartPlay state calls StartPlay once the state's time is above
	/// zero, then switches to Playing.
	/// </summary>
	public void Play()
	{
		m_state.SetMain( (int) eState.StartPlay );
	}

	public static tWireGridManager Get() { return s_instance; }

	/// <summary>
	/// Get returns this instance, and tWireObj.SetColour reads m_lineColours through it, so Awake
	/// must have run first.
	/// </summary>
	private void Awake()
	{
		s_instance = this;
	}
	
	private void Update()
	{
		m_state.Update();
		// Read once before the switch so every branch in this frame sees the same button state.
		bool bIsPressed = Input.GetMouseButton(0);
		CalcMousePos();
		switch( (eState) m_state.GetMain() )
		{
			case eState.Init:
			{
				// Runs every frame until Play is called, rebuilding the same twelve colours each
				// time.
				SetupLineColours();
			}
			break;
			case eState.StartPlay:
			switch (m_state.GetSub())
			{
				case 0:
				{
					if (m_state.GetTime() > 0.0f)
					{
						StartPlay();
						m_state.SetMain((int) eState.Playing);
					}
				}
				break;
			}
			break;
			case eState.Playing:
			if (tGameControl.Get().m_bEditing)
			{
				UpdateEditorLogic();
			}
			else
			{
				// Presses over a UI button or while paused are ignored; a press on an empty or
				// off-grid cell goes to Debounce, so sliding onto a piece while still held cannot
				// start a line.
				if (bIsPressed && !tGlobals.Get().GamePaused() && tButtonManager.Get().m_mouseOnObj == null)
				{
					// Check if we've pressed something
					if ((m_mousePos.m_ix != -1) && (m_grid[m_mousePos.m_ix, m_mousePos.m_iy] != null))
					{
						// Snaps the drag origin to the cell centre so later steps are measured
						// from a fixed point.
						SetLastMousePos(m_mousePos.m_ix, m_mousePos.m_iy);
						OnGridSquareClickedLocal(m_mousePos.m_ix, m_mousePos.m_iy);
						m_state.SetMain((int)eState.Pressed);
					}
					else
					{
						m_state.SetMain((int)eState.Debounce);
					}
				}

				UpdateBug();

			}
			break;
			case eState.Debounce:
			{
				if (!bIsPressed)
				{
					m_state.SetMain((int) eState.Playing);
				}
				UpdateBug();
			}
			break;
			case eState.Pressed:
			{
				if (bIsPressed)
				{
					// Check for moving to another square
					float centreX = (float) m_lastPos.m_ix + 0.5f;
					float centreY = (float) m_lastPos.m_iy + 0.5f;
					float dx = m_mousePos.m_vec.x - centreX;
					float dy = m_mousePos.m_vec.y - centreY;
					int moveX = 0;
					int moveY = 0;
					// The pointer must pass 0.3 of a cell into the neighbour (0.5 to the edge plus
					// 0.3) before a step is taken; from cell 2, centre 2.5, x must exceed 3.3 to
					// step to cell 3. Only one cell is stepped per frame, so a fast drag catches
					// up over several frames.
					float dist = 0.8f; // must be greater than 0.5
					if (dx > dist)
					{
						moveX = 1;
					}
					if (dx < -dist)
					{
						moveX = -1;
					}
					if (dy > dist)
					{
						moveY = 1;
					}
					if (dy < -dist)
					{
						moveY = -1;
					}
					bool bHasValidMove = ((moveX != 0) || (moveY != 0));
					// A move on both axes at once is a diagonal, which cancels the drag through
					// Debounce.
					if (bHasValidMove)
					{
						// if we've got a diagonal, dismiss it
						if (((Mathf.Abs(moveX) == 1) && (moveY == 0)) || ((moveX == 0) && (Mathf.Abs(moveY) == 1)))
						{
							// Leaving the grid ends the drag through Debounce without calling
							// OnGridSquareReleasedLocal.
							if (m_mousePos.m_ix == -1)
							{
								// hack for the fact that we're moving off the grid - ignore it
								m_state.SetMain((int) eState.Debounce);
							}
							else
							{
								int nextX = m_lastPos.m_ix + moveX;
								int nextY = m_lastPos.m_iy + moveY;

								// Draws first, then moves the origin, so the next frame measures
								// from the cell just entered even if drawing was refused.
								OnGridSquarePressedLocal(nextX, nextY);
								SetLastMousePos(nextX, nextY);
							}
							// Update the new box pressed
						}
						else
						{
							m_state.SetMain((int)eState.Debounce);
						}
					}
				}
				else
				{
					// Release is handled at the last stepped cell, not at the cell under the
					// pointer.
					OnGridSquareReleasedLocal(m_lastPos.m_ix, m_lastPos.m_iy);
					m_state.SetMain((int) eState.Debounce);
				}

				UpdateBug();
			}
			break;
		} // Main
	}

	/// <summary>
	/// Casts a ray from the 3D camera, up to 15 units against its culling mask, and maps the hit
	/// point to grid units. The point is divided by the hit collider's size and offset by 0.5, so
	/// the mapping holds only when that collider is centred at the world origin; y is flipped so
	/// row 0 is the top. Example: on a 5-wide grid with a 10-unit collider, hit x = 1 gives 0.1 +
	/// 0.5 = 0.6, times 5 = 3.0, which is cell 3.
	/// </summary>
	private void CalcMousePos()
	{
		m_mousePos.m_ix = -1;
		m_mousePos.m_iy = -1;
		Camera camera3D = tGameControl.Get().m_game3DCamera;

		// Screen to world position
		Vector3 mouseInput = Input.mousePosition;

		Ray ray = new Ray(Vector3.zero, Vector3.up);
		RaycastHit hit = new RaycastHit();
		ray = camera3D.ScreenPointToRay(mouseInput);

		int nMask = camera3D.cullingMask;
		if (Physics.Raycast(ray, out hit, 15.0f, nMask))
		{
			// we've got a valid hit
 			GameObject gameObj = hit.collider.gameObject;
			if (gameObj)
			{
				// get click position relative to object
				Vector3 uvVec = hit.point;
				uvVec.x = uvVec.x / (hit.collider.bounds.size.x);
				uvVec.y = uvVec.y / (hit.collider.bounds.size.y);

				// move to 0..1 coords
				uvVec.x = 0.5f + uvVec.x;
				uvVec.y = 0.5f - uvVec.y;

				// Hits outside the collider's bounds keep the -1 indexes set above.
				if ((uvVec.x >= 0.0f) && (uvVec.x < 1.0f) && (uvVec.y >= 0.0f) && (uvVec.y < 1.0f))
				{
					uvVec.x = uvVec.x * m_gridWidth;
					uvVec.y = uvVec.y * m_gridHeight;
					m_mousePos.m_vec = uvVec;
					m_mousePos.m_ix = (int) uvVec.x;
					m_mousePos.m_iy = (int) uvVec.y;
				}
			}
		}
	}

	private void CopyMouseToLast()
	{
		m_lastPos.m_vec = m_mousePos.m_vec;
		m_lastPos.m_ix = m_mousePos.m_ix;
		m_lastPos.m_iy = m_mousePos.m_iy;
	}

	/// <summary>
	/// Stores the cell centre in the units CalcMousePos produces, so cell (2, 3) gives (2.5, 3.5).
	/// </summary>
	private void SetLastMousePos(int x, int y)
	{
		// fixup with offset and grid big
		m_lastPos.m_vec = new Vector3(x + 0.5f, y + 0.5f, 0.0f);
		m_lastPos.m_ix = x;
		m_lastPos.m_iy = y;
	}

	/// <summary>
	/// Builds twelve partly transparent colours from four base (r, g, b) triples, each also stored
	/// with its channels rotated to (b, r, g) and (g, b, r). Example: the first triple (0, 0, mid)
	/// gives colours 0 to 2 as blue, red and green at the mid level.
	/// </summary>
	private void SetupLineColours()
	{
		m_lineColours = new Color [12];
		float r;
		float g;
		float b;
		float rMin = 0.0f;
		float rMax = 240.0f/ 256.0f;
		float rMid = 100.0f / 256.0f;
		float a = 100.0f / 256.0f;
		int nIndex = 0;
		for (int i = 0; i < 4; i++)
		{
			switch (i)
			{
			case 0:
			{
				r = rMin;
				g = rMin;
				b = rMid;
			}
			break;
			case 1:
			{
				r = rMin;
				g = rMid;
				b = rMid;
			}
			break;
			case 2:
			{
				r = rMin;
				g = rMid;
				b = rMax;
			}
			break;
			default:
			{
				r = rMin;
				g = rMax;
				b = rMid;
			}
			break;
			}

			m_lineColours [nIndex] = new Color (r, g, b, a);
			m_lineColours [nIndex + 1] = new Color (b, r, g, a);
			m_lineColours [nIndex + 2] = new Color (g, b, r, a);

			nIndex += 3;
		}
	}

	/// <summary>
	/// Killed is set by TryKillBug and handled on the next UpdateBug call. Dead is final, so a
	/// killed bug never returns, while a bug that times out goes back to WaitingToAppear and
	/// appears again later.
	/// </summary>
	private enum eBugState
	{
		WaitingToAppear,
		Appeared,
		Killed,
		Dead,
	}
	private void UpdateBug()
	{
		// UpdateBug is called only in the Playing, Debounce and Pressed states, and not while
		// editing, so the timer does not advance in the editor.
		m_bugTimer += tGameTime.Get().Delta();

		switch (m_bugState)
		{
		case eBugState.WaitingToAppear:
		{
			if ((m_bugAppearTime > 0.0f) && (m_bugTimer > m_bugAppearTime))
			{
				PickRandomBugPos();
				// The bug is created on the objects layer but never placed in m_grid.
				m_bugObj = CreateObj(m_objsLayer, tWireObj.eObjType.Bug, m_bugX, m_bugY, 0);
				DestroyLineAtBugPos();
				tSound.Get().PlayLevelSFX(tLevelSound.eSfx.WhatsAppNext, tSound.Priority.Med);
				m_bugState = eBugState.Appeared;
				m_bugTimer = 0.0f;
			}
		}
		break;
		case eBugState.Appeared:
		{
			if (m_bugTimer > m_bugRemainTime)
			{
				// going away...
				GameObject.DestroyObject(m_bugObj.gameObject);
				m_bugObj = null;
				m_bugState = eBugState.WaitingToAppear;
				m_bugTimer = 0.0f;
			}
		}
		break;
		case eBugState.Killed:
		{
			tSound.Get().PlayLevelSFX(tLevelSound.eSfx.WhatsAppClose, tSound.Priority.Med);
			GameObject.DestroyObject(m_bugObj.gameObject);
			m_bugObj = null;
			m_bugState = eBugState.Dead;
		}
		break;
		case eBugState.Dead:
		{
			// nothing
		}
		break;
		}
	}

	/// <summary>
	/// Starts at a random cell inside the grid (Random.Range's int upper bound is exclusive) and
	/// scans forward row by row, wrapping from the last cell back to (0, 0), until it finds an
	/// empty cell or a line piece.
	/// </summary>
	private void PickRandomBugPos()
	{
		// Search for a square that isn't a terminal
		m_bugX = Random.Range(0, m_gridWidth);
		m_bugY = Random.Range(0, m_gridHeight);
		bool bFound = false;
		while (!bFound)
		{
			if ((m_grid[m_bugX, m_bugY] == null) || (!m_grid[m_bugX, m_bugY].IsTerminal()))
			{
				bFound = true;
			}
			else
			{
				m_bugX++;
				if (m_bugX > (m_gridWidth - 1))
				{
					m_bugX = 0;
					m_bugY++;
					if (m_bugY > (m_gridHeight - 1))
					{
						m_bugY = 0;
					}
				}
			}
		}
	}

	/// <summary>
	/// Erases the whole path of the colour found under the bug, starting from its first entry, not
	/// just the piece on that cell; a terminal there counts too, since it also carries a colour.
	/// Because the cut starts at index 0, no stub is left even though bAddStump is true.
	/// </summary>
	private void DestroyLineAtBugPos()
	{
		// Knock off the line at the bug position
		tWireObj obj = m_grid[m_bugX, m_bugY];
		if (obj != null)
		{
			int colour = obj.GetColour();
			if ((colour != -1) && (m_paths[colour].m_entries.Count > 0))
			{
				IVector2 firstPos = m_paths[colour].m_entries[0];
				RemoveLine(firstPos.x, firstPos.y, true);
			}

			// just destroyed the line we're currently drawing - so end it
			if (m_state.GetMain() == (int)eState.Pressed)
			{
				m_state.SetMain((int)eState.Debounce);
			}
		}
	}

	/// <summary>
	/// Only marks the state; UpdateBug plays the sound and destroys the bug on its next call.
	/// </summary>
	private bool TryKillBug(int x, int y)
	{
		if (m_bugState == eBugState.Appeared)
		{
			if ((x == m_bugX) && (y == m_bugY))
			{
				m_bugState = eBugState.Killed;
				return true;
			}
		}
		return false;
	}

	// Editor logic (handles dropping and position snapping, deletion etc)
	private void UpdateEditorLogic()
	{
		// Acts once per drop and clears m_droppedObject at the end whatever the outcome. A
		// tWireObj dropped on a target takes that target's grid coordinates and the cell scale and
		// is tracked in m_objs; one dropped anywhere else is removed and destroyed.
		if (tButtonManager.Get().m_droppedObject != null)
		{
			// object dragged and dropped. Did we drop it onto a grid square
			tWireObj wireObj = tButtonManager.Get().m_droppedObject.GetComponent <tWireObj>(); 
			if (tGameControl.Get().m_bEditing)
			{
				if (wireObj != null)
				{
					tButton onTarget = wireObj.m_onTarget;
					if (onTarget != null)
					{
						tWireObj wireTarget = wireObj.m_onTarget.GetComponent<tWireObj>();
						wireObj.m_x = wireTarget.m_x;
						wireObj.m_y = wireTarget.m_y;
						wireObj.transform.localScale = new Vector3(m_cellScale, m_cellScale, m_cellScale);
						if (!m_objs.Contains(wireObj))
						{
							m_objs.Add(wireObj);
						}
					}
					else
					{
						// hides it away...
						if (m_objs.Contains(wireObj))
						{
							m_objs.Remove(wireObj);
						}
						GameObject.DestroyObject(wireObj.gameObject);
					}
				}


				// Destroy all objs that aren't on buttons
				for (int i = 0; i < m_objs.Count; i++)
				{
					// i is stepped back after RemoveAt so the element that shifts into slot i is
					// not skipped.
					if ((m_objs [i] != null) && (m_objs [i].m_onTarget == null))
					{
						tWireObj objTarget = m_objs [i];
						m_objs.RemoveAt(i);
						i--;
						GameObject.DestroyObject(objTarget.gameObject);
					}
				}
			}

			tButtonManager.Get().m_droppedObject = null;
		}
	}
	
	// Level setup

	public void SetupLevel(string levelData)
	{
		// Destroys the previous level's editor objects and grid pieces before any parsing.
		if (m_objs.Count > 0)
		{
			for (int i = 0; i < m_objs.Count; i++)
			{
				GameObject.DestroyObject(m_objs [i].gameObject);
			}
		}
		m_objs.Clear();
		if (m_grid != null)
		{
			for (int y = 0; y < m_gridHeight; y++)
			{
				for (int x = 0; x < m_gridWidth; x++)
				{
					if (m_grid [x, y] != null)
					{
						GameObject.DestroyObject(m_grid [x, y].gameObject);
					}
				}
			}
		}
		bool bIsSettingUpEditor = tGameControl.Get().m_bEditing;
		// With null levelData only the bug state below is reset; the grid size and m_paths stay as
		// they were.
		if (levelData != null)
		{
			// Load grid object first
			m_gridWidth = -1;
			m_gridHeight = -1;
			int actualPathCount = 0;
			string levelDataNoCarriageReturn = levelData.Replace("\r", string.Empty);
			// Each line is comma-separated with the keyword first, and unknown keywords and blank
			// lines are ignored. This first pass needs Width and Height, which must both be
			// present and positive before the grid is allocated, and a malformed number throws
			// from Convert.ToInt32.
			string [] lines = levelDataNoCarriageReturn.Split("\n" [0]);
			for (int i = 0; i < lines.Length; i++)
			{
				string [] values = lines [i].Split(',');
				if (values [0] == "Width")
				{
					// Width
					m_gridWidth = System.Convert.ToInt32(values [1]);
				}
				else if (values [0] == "Height")
				{
					// Height
					m_gridHeight = System.Convert.ToInt32(values [1]);
				}
				else if (values [0] == "Terminal")
				{
					actualPathCount++;
				}
			}

			m_numPaths = 0;
			m_bugAppearTime = 0.0f;
			m_bugRemainTime = 0.0f;
			m_cellScale = 5.0f / (float) m_gridWidth;

			m_grid = new tWireObj [m_gridWidth, m_gridHeight];
			// Create Ground - we never destroy these, so I dupe on restart
			for (int y = 0; y < m_gridHeight; y++)
			{
				for (int x = 0; x < m_gridWidth; x++)
				{
					CreateObj(m_cellsLayer, tWireObj.eObjType.Floor, x, y, -1);
				}
			}

			// Needs m_lineColours from the Init state, and every colour number in a Terminal line
			// must be below its length of 12.
			m_paths = new tLinePath [m_lineColours.Length];

			for (int i = 0; i < lines.Length; i++)
			{
				string [] values = lines [i].Split(',');
				if (values [0] == "BugAppear")
				{
					m_bugAppearTime = System.Convert.ToInt32(values [1]);
				}
				else if (values [0] == "BugRemain")
				{
					m_bugRemainTime = System.Convert.ToInt32(values [1]);
				}
				else if (values [0] == "Terminal")
				{
					// Terminal for a line
					int colour = System.Convert.ToInt32(values [1]);
					int x = System.Convert.ToInt32(values [2]);
					int y = System.Convert.ToInt32(values [3]);
					// In the editor, Terminal lines are only counted: nothing is placed and no
					// paths exist. In play mode, the first terminal of a colour becomes m_start
					// and the second m_end; any further ones are placed but not referenced by the
					// path.
					if (!bIsSettingUpEditor)
					{
						// add a terminal, and create a path for where it is
						if (m_paths [colour] == null)
						{
							m_numPaths++;
							m_paths [colour] = new tLinePath();
						}
						if (m_paths [colour].m_start == null)
						{
							m_paths [colour].m_start = new IVector2();
							m_paths [colour].m_start.x = x;
							m_paths [colour].m_start.y = y;
						}
						else if (m_paths [colour].m_end == null)
						{
							m_paths [colour].m_end = new IVector2();
							m_paths [colour].m_end.x = x;
							m_paths [colour].m_end.y = y;
						}
						// Every path starts with no drawn entries.
						m_paths [colour].m_entries.Clear();
						m_grid [x, y] = CreateObj(m_objsLayer, tWireObj.eObjType.Terminal, x, y, colour);
					}
				}
			}
			m_drawingColour = -1;
			m_drawingPos.x = -1;
			m_drawingPos.y = -1;
		}
		// Runs for both new and null level data, removing any visible bug.
		m_bugTimer = 0.0f;
		m_bugState = eBugState.WaitingToAppear;
		if (m_bugObj != null)
		{
			GameObject.DestroyObject(m_bugObj.gameObject);
			m_bugObj = null;
		}

	}

	/// <summary>
	/// Places a new piece at the centre of cell (gx, gy), with the grid centred on the parent and
	/// row 0 at the top. Example: width 5 gives scale 1 and spacing 0.393, so ox = -0.786 and
	/// columns 0 to 4 sit from -0.786 to 0.786. SetObjType runs before SetColour because tinting
	/// depends on the type, and a colour of -1 leaves the piece untinted. The caller decides
	/// whether the result goes into m_grid.
	/// </summary>
	private tWireObj CreateObj(GameObject parent, tWireObj.eObjType objType, int gx, int gy, int colour)
	{
		tWireObj obj = (tWireObj)  GameObject.Instantiate(m_objPrefabs [(int) objType]);
		obj.name = "WireObj";
		float cellSize = m_cellSize * m_cellScale;
		float ox = -((m_gridWidth - 1) * cellSize) * 0.5f;
		float oy = ((m_gridHeight - 1) * cellSize) * 0.5f;
		Vector3 pos = new Vector3(ox + (gx * cellSize), oy - (gy * cellSize), 0.0f);
		obj.transform.parent = parent.transform;
		obj.transform.localScale = new Vector3(m_cellScale, m_cellScale, m_cellScale);
		obj.SetPosition(pos);
		obj.SetObjType(objType);
		obj.SetRotation(0);
		obj.SetColour(colour);
		obj.SetXY(gx, gy);

		return obj;
	}

	/// <summary>
	/// Finds the grid object nearest obj by squared local distance, considering only those under
	/// 10000, and links the two both ways. It first clears the old occupant's m_onTarget so a cell
	/// holds one object, and it reads every m_grid cell, so each must be filled.
	/// </summary>
	private void SnapToButton(tWireObj obj)
	{
		float bestDist = 10000.0f;
		int bestX = -1;
		int bestY = -1;
		for (int y = 0; y < m_gridHeight; y++)
		{
			for (int x = 0; x < m_gridWidth; x++)
			{
				tWireObj testObj = m_grid [x, y];
				Vector3 difference = obj.transform.localPosition - testObj.transform.localPosition;
				float dist = difference.sqrMagnitude;
				if (dist < bestDist)
				{
					bestDist = dist;
					bestX = x;
					bestY = y;
				}
			}
		}
		if (bestX != -1)
		{
			tButton existingObject = m_grid [bestX, bestY].m_objectOn;
			if (existingObject != null)
			{
				existingObject.m_onTarget = null;
			}
			m_grid [bestX, bestY].m_objectOn = obj;
			obj.m_onTarget = m_grid [bestX, bestY];
		}
	}

	/// <summary>
	/// Called once from the StartPlay state, just before the state becomes Playing.
	/// </summary>
	private void StartPlay()
	{
		// Set buttons going...
		tButtonManager.Get().Initialise();
		tGameControl.Get().SetTimerRunning(true);
		tSound.Get().PlayLevelMusic(tLevelSound.eMusic.ThemeTune);
	}

	/// <summary>
	/// Begins a drag at an occupied cell, which the caller checks. Clicking a line piece cuts its
	/// path from that cell onward and puts a stub with the same inward direction back on the cell,
	/// so drawing resumes there. Clicking a terminal cuts from the path's first entry, clearing all
	/// of it. Either way the clicked cell becomes the last path entry.
	/// </summary>
	private void OnGridSquareClickedLocal(int x, int y)
	{
		m_drawingColour = m_grid [x, y].GetColour();
		m_drawingPos.x = x;
		m_drawingPos.y = y;
		m_drawStartPos.x = x;
		m_drawStartPos.y = y;
		// A colour of -1 leaves m_drawingColour at -1, so the later drag steps draw nothing.
		if (m_drawingColour >= 0)
		{
			// looks for previous line
			int dirIn = RemovePreviousLine(x, y);
			if (dirIn != -1)
			{
				// we've got a stumpy bit of a line - put a line at the current square
				tWireObj obj = CreateObj(m_objsLayer, tWireObj.eObjType.Stub, x, y, m_drawingColour);
				obj.SetRotation(dirIn);
				obj.m_inDir = dirIn;
				m_grid [x, y] = obj;
			}
			AddEntryToLine(m_drawingColour, x, y);
		}
	}

	/// <summary>
	/// Ignores a step onto the cell the head already occupies.
	/// </summary>
	private void OnGridSquarePressedLocal(int x, int y)
	{
		if (!tGameControl.Get().m_bEditing)
		{
			if (m_drawingColour != -1)
			{
				if ((m_drawingPos.x != x) || (m_drawingPos.y != y))
				{
					// LINE LOGIC - move to new square
					DrawToSquare(m_drawingPos.x, m_drawingPos.y, x, y, m_drawingColour);
					m_drawingPos.x = x;
					m_drawingPos.y = y;
				}
			}
		}
	}

	/// <summary>
	/// Releasing on the terminal where this drag began means no line was drawn out from it; for
	/// example, a click on a terminal with no drag leaves only that terminal as entry 0, which is
	/// removed here with no stub. Drawing always ends here.
	/// </summary>
	private void OnGridSquareReleasedLocal(int x, int y)
	{
		if (!tGameControl.Get().m_bEditing)
		{
			if (x != -1)
			{
				tWireObj wireObj = m_grid [x, y];
				if ((wireObj != null) && wireObj.IsTerminal() && (wireObj.m_x == m_drawStartPos.x) && (wireObj.m_y == m_drawStartPos.y))
				{
					int colour = wireObj.GetColour();

					// remove the first bit of line, as we just started at a terminal we didn't finish at
					IVector2 firstEntry = m_paths [colour].m_entries [0];
					RemoveLine(firstEntry.x, firstEntry.y, false);
				}
			}
			m_drawingColour = -1;
		}
	}

	/// <summary>
	/// Extends the colour's line one cell, from (x0, y0) to the adjacent (x1, y1). Directions are 0
	/// north (row decreasing), 1 east, 2 south and 3 west, and opposite is the side the head enters
	/// from. A step onto a joined terminal or onto another colour's terminal is refused, which
	/// stops drawing until release.
	/// </summary>
	private void DrawToSquare(int x0, int y0, int x1, int y1, int colour)
	{
		int dx = x1 - x0;
		int dy = y1 - y0;
		int dir = -1;
		if (dx == 0)
		{
			dir = (dy < 0) ? 0 : 2; // going up, or down
		}
		else
		{
			dir = (dx > 0) ? 1 : 3; // going right, or left
		}
		int opposite = (dir + 2) % 4;
		tWireObj objBegin = m_grid [x0, y0];

		tWireObj objTarget = m_grid [x1, y1];
		bool bCanDraw = true;
		if (objTarget != null)
		{
			if (objTarget.IsTerminalConnected())
			{
				bCanDraw = false;
			}
			else if (objTarget.IsTerminal())
			{
				if (objTarget.GetColour() != colour)
				{
					bCanDraw = false;
				}
			}
		}

		if (bCanDraw)
		{
			// if target object exists, destroy it, and cut the line it refers to... 
			if (objTarget != null)
			{
				// Entering another colour's piece cuts that line there and leaves a stub on its
				// previous cell. Entering a piece of the drawing colour cuts this line from that
				// piece onward, head included, and redraws from the entry before it, which is
				// adjacent because entries are consecutive cells. Example: with entries [T, P, Q]
				// and head Q, moving back onto P makes RemoveLine return 1, leaves [T], and
				// redraws T to P, giving [T, P].
				if (!objTarget.IsTerminal())
				{
					int objTargetColour = objTarget.GetColour();
					int numEntriesWithoutTarget = RemoveLine(objTarget.m_x, objTarget.m_y, (objTargetColour != m_drawingColour));

					// check if we've hit our own line
					if (objTargetColour == m_drawingColour)
					{
						// draw from last position we hit instead
						x0 = m_paths [m_drawingColour].m_entries [numEntriesWithoutTarget - 1].x;
						y0 = m_paths [m_drawingColour].m_entries [numEntriesWithoutTarget - 1].y;

						dx = x1 - x0;
						dy = y1 - y0;
						dir = -1;
						if (dx == 0)
						{
							dir = (dy < 0) ? 0 : 2; // going up, or down
						}
						else
						{
							dir = (dx > 0) ? 1 : 3; // going right, or left
						}
						opposite = (dir + 2) % 4;

						objBegin = m_grid [x0, y0];
					}
				}
			}

			// straight or corner
			tWireObj.eObjType objType;
			int rotation;
			// The begin cell becomes a joined terminal, a straight line (in and out directions of
			// the same parity, such as in 3 and out 1), or a corner. A corner is rotated by the
			// smaller of its two directions, except {0, 3}, which gives 3; in 3 and out 2 give
			// rotation 2, matching Corner_SW.
			if (objBegin.IsTerminal())
			{
				objType = tWireObj.eObjType.TerminalJoined;
				rotation = dir;
			}
			else
			{
				if ((objBegin.m_inDir + dir) % 2 == 0)
				{
					objType = tWireObj.eObjType.Line;
					rotation = dir;
				}
				else
				{
					objType = tWireObj.eObjType.Corner;
					int a = objBegin.m_inDir;
					int b = dir;
					if (b < a)
					{
						int temp = a;
						a = b;
						b = temp;
					}
					if ((a == 0) && (b == 3))
					{
						rotation = 3;
					}
					else
					{
						rotation = a;
					}
				}
			}
			tWireObj newObj = CreateObj(m_objsLayer, objType, x0, y0, colour);
			newObj.SetRotation(rotation);

			// The replacement keeps the begin cell's inward direction and records the new outward
			// one; m_grid points at it before the old piece is destroyed.
			newObj.m_inDir = objBegin.m_inDir;
			newObj.m_outDir = dir;
			m_grid [x0, y0] = newObj;
			GameObject.DestroyObject(objBegin.gameObject);

			// The target is appended before its piece is built, so the entries always end at the
			// head cell.
			AddEntryToLine(colour, x1, y1);

			// check to see if we've hit any terminal - can be blank, or my colour
			tWireObj.eObjType objType2;
			int opposite2;
			// Only an empty terminal of the drawing colour completes the link. Any other target
			// gets a stub facing back toward (x0, y0), and its inDir records that side for the
			// next step's straight-or-corner test.
			if ((objTarget != null) && (objTarget.GetColour() == colour) && (objTarget.IsEmptyTerminal()))
			{
				// we've hit our own terminal - a button activate
				objType2 = tWireObj.eObjType.TerminalJoined;
				opposite2 = opposite;

				// we've made a connection - cancel drawing
				m_drawingColour = -1;
				m_state.SetMain((int)eState.Debounce);

			}
			else
			{
				objType2 = tWireObj.eObjType.Stub;
				opposite2 = opposite;
			}
			tWireObj newObj2 = CreateObj(m_objsLayer, objType2, x1, y1, colour);
			newObj2.SetRotation(opposite2);
			newObj2.SetColour(colour);

			newObj2.m_inDir = opposite;

			m_grid [x1, y1] = newObj2;
			// The old target piece is destroyed only after m_grid holds its replacement.
			if (objTarget != null)
			{
				GameObject.DestroyObject(objTarget.gameObject);
			}
			// Checked after every successful step, because cutting another line can un-join it.
			CheckForComplete();
		}
		else
		{
			// if we've got a terminal - stop drawing until we release the stylus
			m_drawingColour = -1;
			m_state.SetMain((int) eState.Debounce);
		}
	}

	/// <summary>
	/// Needs m_paths[colour] to exist, which holds only for colours loaded in play mode.
	/// </summary>
	private void AddEntryToLine(int colour, int x, int y)
	{
		IVector2 pos = new IVector2 ();
		pos.x = x;
		pos.y = y;
		m_paths [colour].m_entries.Add (pos);
	}
	
	/// <summary>
	/// Returns the inward direction of the first piece removed, or -1 when the colour's path has no
	/// entries or the cell is not among them.
	/// </summary>
	private int RemovePreviousLine(int x, int y)
	{
		// gets an element direction, and ALSO cuts off the element
		// bit of a line all the way to the end (not to be used on the end bit really)
		int dirIn = -1;
		tWireObj objStart = m_grid [x, y];
		int colour = objStart.GetColour();

		// check if the square has objects on it
		int numEntries = m_paths [colour].m_entries.Count;
		int entryIndex = -1;
		if (numEntries > 0)
		{
			if (objStart.IsTerminal())
			{
				// terminals always start the path
				entryIndex = 0;
			}
			else
			{
				// otherwise cut the line from it's source...
				for (int i = 0; i < numEntries; i++)
				{
					IVector2 entry = m_paths [colour].m_entries [i];
					if ((x == entry.x) && (y == entry.y))
					{
						entryIndex = i;
						break;
					}
				}
			}
		}

		if (entryIndex != -1)
		{
			// cut the link from the source
			IVector2 entryStart = m_paths [colour].m_entries [entryIndex];
			x = entryStart.x;
			y = entryStart.y;
			// Read before RemoveLine destroys the piece.
			dirIn = m_grid [x, y].m_inDir;
			RemoveLine(x, y, false);
		}

		return dirIn;
	}

	/// <summary>
	/// Truncates the colour's entry list from the entry at (x, y) and returns that entry's index,
	/// which equals the number of entries kept, or -1 when the cell is not on the path and nothing
	/// changes. Joined terminals in the removed range revert to empty terminals, other terminals
	/// stay, and line pieces are destroyed with their cells set to null. The cell must hold a piece
	/// whose colour is 0 or more.
	/// </summary>
	private int RemoveLine(int x, int y, bool bAddStump)
	{
		tWireObj obj = m_grid [x, y];
		int colour = obj.GetColour();

		int numEntries = m_paths [colour].m_entries.Count;
		int entryIndex = -1;

		for (int i = 0; i < numEntries; i++)
		{
			IVector2 entry = m_paths [colour].m_entries [i];
			if ((x == entry.x) && (y == entry.y))
			{
				entryIndex = i;
				break;
			}
		}

		if (entryIndex != -1)
		{
			for (int i = entryIndex; i < numEntries; i++)
			{
				IVector2 entry = m_paths [colour].m_entries [i];
				tWireObj entryObj = m_grid [entry.x, entry.y];
				if (entryObj.IsTerminalConnected())
				{
					tWireObj newObj = CreateObj(m_objsLayer, tWireObj.eObjType.Terminal, entry.x, entry.y, colour);
					GameObject.DestroyObject(entryObj.gameObject);
					m_grid [entry.x, entry.y] = newObj;
				}
				else if (!entryObj.IsTerminal())
				{
					GameObject.DestroyObject(entryObj.gameObject);
					m_grid [entry.x, entry.y] = null;
				}
			}

			// With bAddStump, the last kept entry becomes the new head: a stub keeping its inward
			// direction, or an empty terminal if it was a joined one. Index 0 has no earlier
			// entry, so nothing is added there.
			if ((bAddStump && (entryIndex > 0)))
			{
				int stumpIndex = entryIndex - 1;
				IVector2 stump = m_paths [colour].m_entries [stumpIndex];
				tWireObj stumpObj = m_grid [stump.x, stump.y];
				if (stumpObj.IsTerminalConnected())
				{
					tWireObj terminalObj = CreateObj(m_objsLayer, tWireObj.eObjType.Terminal, stump.x, stump.y, colour);
					m_grid [stump.x, stump.y] = terminalObj;
				}
				else
				{
					int dirIn = stumpObj.m_inDir;
					tWireObj stumpWireObj = CreateObj(m_objsLayer, tWireObj.eObjType.Stub, stump.x, stump.y, colour);
					stumpWireObj.SetRotation(dirIn);
					stumpWireObj.m_inDir = dirIn;
					m_grid [stump.x, stump.y] = stumpWireObj;
				}
				GameObject.DestroyObject(stumpObj.gameObject);
			}

			m_paths [colour].m_entries.RemoveRange(entryIndex, numEntries - entryIndex);
		}

		return entryIndex;
	}

	/// <summary>
	/// Every colour with a path must have both m_start and m_end set. Animations and bug kills run
	/// only when a path's joined state differs from m_bFinished, so a path that stays joined is not
	/// replayed.
	/// </summary>
	private void CheckForComplete()
	{
		bool bHasChanged = false;
		int numJoined = 0;
		bool bKilledBug = false;
		// check for completed / uncompleted lines
		for (int i = 0; i < m_lineColours.Length; i++)
		{
			if (m_paths[i] != null)
			{
				tWireObj terminalA = m_grid[m_paths[i].m_start.x, m_paths[i].m_start.y];
				tWireObj terminalB = m_grid[m_paths[i].m_end.x, m_paths[i].m_end.y];
				bool bIsJoined = terminalA.IsTerminalConnected() && terminalB.IsTerminalConnected();

				if (bIsJoined)
				{
					numJoined++;
				}

				if (m_paths[i].m_bFinished != bIsJoined)
				{
					string animName = bIsJoined ? "Active" : "Inactive";

					// Every cell on the path except an empty terminal plays Active or Inactive,
					// and on joining, a bug on any of these cells is killed.
					for (int j = 0; j < m_paths[i].m_entries.Count; j++)
					{
						int x = m_paths[i].m_entries[j].x;
						int y = m_paths[i].m_entries[j].y;
						if (!m_grid[x, y].IsEmptyTerminal())
						{
							if (m_grid[x, y].m_animObj != null)
							{
								m_grid[x, y].m_animObj.Play(animName);
							}

							// Check for killing bug
							if (bIsJoined)
							{
								if (TryKillBug(x, y))
								{
									bKilledBug = true;
								}
							}
						}
					}

					m_paths [i].m_bFinished = bIsJoined;
					if (bIsJoined)
					{
						bHasChanged = true;
					}
				}
			}
		}

		// Play sfx depending on how close we are to completing
		if (bHasChanged)
		{
			// The notify sound plays only when some path has newly joined and no bug was killed,
			// since a kill has its own sound in UpdateBug. Pitch runs from 0.75 up to 1.25; 2 of 4
			// paths joined gives 0.75 + 0.5 * 0.5 = 1.0.
			if (!bKilledBug)
			{
				// The more paths connected, the higher the pitch
				float pitch = 0.75f + ((float) numJoined / (float) m_numPaths) * 0.5f;
				tSound.Get().PlayLevelSFX(tLevelSound.eSfx.WhatsAppNotify, tSound.Priority.Med, pitch);
			}
		}

		// if we have all paths joined, activate the level
		bool bFinishedLevel = true;

		// The level completes when the joined count reaches m_numPaths, and the Done state then
		// stops Update from handling input.
		if (numJoined < m_numPaths)
		{
			bFinishedLevel = false;
		}

		if (bFinishedLevel)
		{
			// finish up...
			m_state.SetMain((int)eState.Done);
			tGameControl.Get().Completed();
		}
	}

	/// <summary>
	/// Writes the comma format that SetupLevel reads, with CRLF line ends that SetupLevel strips.
	/// Terminal lines come from m_objs, so only editor-placed objects are saved, not the play-mode
	/// grid.
	/// </summary>
	public string CreateSaveBuffer()
	{
		string text = string.Empty;
		
		text += "Width," + m_gridWidth + "\r\n";
		text += "Height," + m_gridHeight + "\r\n";
		text += "BugAppear," + m_bugAppearTime + "\r\n";
		text += "BugRemain," + m_bugRemainTime + "\r\n";
		
		for (int i = 0; i < m_objs.Count; i++)
		{
			tWireObj wireObj = m_objs [i];
			if (wireObj != null)
			{
				int colourNum = wireObj.GetColour();
				text += "Terminal," + colourNum + "," + wireObj.m_x + "," + wireObj.m_y + "\r\n";
			}
		}

		return text;
	}

	/// <summary>
	/// m_start and m_end are the first and second terminals loaded for a colour. m_entries lists
	/// drawn cells in order, from the terminal where drawing started to the head, and m_bFinished
	/// holds the last joined state CheckForComplete saw.
	/// </summary>
	private class tLinePath
	{
		public IVector2 m_start;
		public IVector2 m_end;
		public List <IVector2> m_entries = new List <IVector2>();
		public bool m_bFinished;
	}
}
