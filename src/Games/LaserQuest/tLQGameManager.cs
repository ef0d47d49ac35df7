/*
 * Runs one laser puzzle level: SetupLevel builds a grid of cells from level text and places pieces
 * on it, and Update then steps a state machine through intro animations, play, and success or
 * failure. Player presses pick the nearest draggable piece, drag it, and either treat a short
 * release as a click or drop it through the button manager. Any change sets m_bLaserDirty, and
 * UpdateLaser then traces beams again from every active laser placed on a cell, lights bulbs, and
 * checks for completion. A beam that keeps hitting a bomb for more than 2 seconds moves the level
 * to the Bomb state and then to Failed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class tLQGameManager : MonoBehaviour
{

	public void Play()
	{
		this.m_state.SetMain((int)eState.StartPlay);
	}

	public void AddObj(tLQObj obj)
	{
		this.m_objs.Add(obj);
	}

	/// <summary>
	/// Input is accepted only in the three interactive states, so pieces ignore clicks during the
	/// intro, completion and failure.
	/// </summary>
	public bool InputAllowed()
	{
		return this.m_state.GetMain() == (int)eState.Playing || this.m_state.GetMain() == (int)eState.Debounce || this.m_state.GetMain() == (int)eState.Pressed;
	}

	public static tLQGameManager Get()
	{
		return tLQGameManager.s_instance;
	}

	private void Awake()
	{
		tLQGameManager.s_instance = this;
	}

	private void Update()
	{
		// The state timer is advanced before the switch, so GetTime checks below read the updated
		// value.
		this.m_state.Update();
		int i = 0;
		bool mouseDown = Input.GetMouseButton(0);
		this.CalcMousePos();
		switch ((eState)this.m_state.GetMain())
		{
		case eState.Idle:
			break;
		case eState.StartPlay:
			switch (this.m_state.GetSub())
			{
			// Sub-state 0 runs for one frame: it shows the grid and pieces, starts their idle
			// animations, then moves on.
			case 0:
				this.ShowAllObjects();
				i = 0;
				while (i < this.m_objs.Count)
				{
					this.m_objs[i].PlayInactiveAnim();
					i++;
				}
				this.m_state.IncSub();
				break;
			case 1:
				// Waits until m_state.GetTime() exceeds 1 before starting the activate animations.
				if (this.m_state.GetTime() > 1f)
				{
					i = 0;
					while (i < this.m_objs.Count)
					{
						this.m_objs[i].PlayActivateAnim();
						i++;
					}
					this.m_state.IncSub();
				}
				break;
			// Play starts only when every piece's animation has finished; the first laser trace
			// happens here because m_bLaserDirty is set.
			case 2:
			{
				bool allFinished = true;
				i = 0;
				while (i < this.m_objs.Count)
				{
					if (!this.m_objs[i].AnimFinished())
					{
						allFinished = false;
					}
					i++;
				}
				if (allFinished)
				{
					i = 0;
					while (i < this.m_objs.Count)
					{
						this.m_objs[i].PlayActiveAnim();
						i++;
					}
					this.m_bLaserDirty = true;
					tButtonManager.Get().Initialise();
					tSound.Get().PlayLevelMusic(tLevelSound.eMusic.ThemeTune);
					tGameControl.Get().SetTimerRunning(true);
					this.m_state.SetMain((int)eState.Playing);
				}
				break;
			}
			}
			break;
		case eState.Playing:
			// In editor mode the dropped object is consumed and cleared every frame, so each drop
			// is handled once.
			if (tGameControl.Get().m_bEditing)
			{
				this.UpdateEditorLogic();
				tButtonManager.Get().m_droppedObject = null;
			}
			else
			{
				// A press is ignored when the button manager already has an object under the
				// mouse.
				if (mouseDown && this.m_bMouseValid && !tGlobals.Get().GamePaused() && tButtonManager.Get().m_mouseOnObj == null)
				{
					tLQObj mouseOnObj = this.GetMouseOnObj();
					if (mouseOnObj != null)
					{
						this.m_mouseOnObj = mouseOnObj;
						this.m_mouseOnObj.Pressed(this.m_mousePos);
						this.m_mousePressedPos = this.m_mousePos;
						this.m_state.SetMain((int)eState.Pressed);
						this.m_bDraggingDirtyFlag = false;
					}
					else
					{
						// A press on empty space goes to Debounce, which waits for release so a
						// held button does not keep trying to pick a piece.
						this.m_state.SetMain((int)eState.Debounce);
					}
				}
				this.UpdateLevelLogic();
			}
			this.UpdateLaser();
			break;
		case eState.Debounce:
			if (!mouseDown)
			{
				this.m_state.SetMain((int)eState.Playing);
			}
			this.UpdateLevelLogic();
			this.UpdateLaser();
			break;
		case eState.Pressed:
			if (this.m_mouseOnObj == null)
			{
				this.m_state.SetMain((int)eState.Debounce);
			}
			else if (mouseDown && this.m_bMouseValid)
			{
				// After the piece has been held for 0.5, the laser is traced once without it,
				// because Pressed detached it from its cell.
				if (!this.m_bDraggingDirtyFlag && this.m_state.GetTime() > 0.5f)
				{
					this.m_bDraggingDirtyFlag = true;
					this.m_bLaserDirty = true;
				}
				this.m_mouseOnObj.Dragging(this.m_mousePos);
			}
			else
			{
				float clickDistance = 0.5f;
				float dragDistance = (this.m_mousePos - this.m_mousePressedPos).magnitude;
				// A release within 0.5 time units that moved less than 0.5 world units counts as a
				// click; for example, a 0.3-second press that moved 0.2 units clicks, while a
				// 0.3-second press that moved 1 unit is a drop.
				if (this.m_state.GetTime() < 0.5f && dragDistance < clickDistance)
				{
					this.m_mouseOnObj.OnClicked();
				}
				else
				{
					tSound.Get().PlayLevelSFX(tLevelSound.eSfx.WhatsAppNext, tSound.Priority.Med);
				}
				tButtonManager.Get().OnDrop(this.m_mouseOnObj);
				// A piece that the drop did not put on a cell is flagged as back in the inventory,
				// so it resumes its wobble.
				if (!this.m_mouseOnObj.m_onTarget)
				{
					this.m_mouseOnObj.InInventory(true);
				}
				this.m_bLaserDirty = true;
				this.m_mouseOnObj = null;
				this.m_state.SetMain((int)eState.Playing);
			}
			this.UpdateLevelLogic();
			this.UpdateLaser();
			break;
		case eState.Completed:
			if (this.m_state.GetSub() == 0)
			{
				this.m_background.Play("success");
				i = 0;
				while (i < this.m_objs.Count)
				{
					this.m_objs[i].PlayDisarmAnim();
					i++;
				}
				this.m_state.IncSub();
			}
			break;
		case eState.Bomb:
		{
			int sub = this.m_state.GetSub();
			if (sub != 0)
			{
				if (sub == 1)
				{
					// A negative value from tUtils.Tween ends the shake: the beams are removed and
					// the level fails, and shake is set to 1 so the final shake amount is 0.
					float shake = tUtils.Tween(this.m_state.GetTime(), 2f);
					if (shake < 0f)
					{
						shake = 1f;
						i = 0;
						while (i < this.m_beams.Count)
						{
							UnityEngine.Object.DestroyObject(this.m_beams[i].gameObject);
							i++;
						}
						this.m_beams.Clear();
						this.LevelFailed();
					}
					tGameControl.Get().ShakeCamera((1f - shake) * 2f);
				}
			}
			else
			{
				tSound.Get().PlayLevelSFX(tLevelSound.eSfx.LQBombExplode, tSound.Priority.High);
				// m_bombHitObj is set by the last laser trace, because the Bomb state is entered
				// only while it is non-null.
				this.m_bombHitObj.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
				this.m_state.IncSub();
			}
			break;
		}
		case eState.Failed:
		{
			int sub = this.m_state.GetSub();
			if (sub != 0)
			{
				if (sub == 1)
				{
					if (tMessageBox.Get().GetResult() != tMessageBox.eButtonID.None)
					{
						this.m_state.IncSub();
						tMessageBox.Get().Close();
						// The left button restarts the level; any other result quits to the map
						// screen.
						if (tMessageBox.Get().GetResult() == tMessageBox.eButtonID.Left)
						{
							tGameControl.Get().RestartLevel();
						}
						else
						{
							tGameControl.Get().QuitToMapScreen();
						}
					}
				}
			}
			else
			{
				string title = tLocalization.Get().GetLocalizedString("failed");
				string message = tLocalization.Get().GetLocalizedString("try_again");
				tMessageBox.Get().Open(tMessageBox.eType.YesNo, title, message);
				this.m_state.IncSub();
			}
			break;
		}
		default:
			return;
		}
	}

	/// <summary>
	/// Uses m_gridSize, so it must run after SetupLevel has built m_cells.
	/// </summary>
	public void ShowAllObjects()
	{
		int i = 0;
		while (i < this.m_gridSize)
		{
			this.m_cells[i].Show(true);
			i++;
		}
		i = 0;
		while (i < this.m_objs.Count)
		{
			this.m_objs[i].Show(true);
			i++;
		}
		this.m_bLaserDirty = true;
		this.UpdateLaser();
	}

	private void CheckForComplete()
	{
		// Completes when the lit count reaches the bulb count; with no bulbs, the first trace
		// outside editing completes the level.
		if (!tGameControl.Get().m_bEditing && this.m_numLit >= this.m_numBulbs)
		{
			this.LevelComplete();
		}
	}

	/// <summary>
	/// Rebuilds the beams from scratch in two phases: the trace only sets the temporary lit flags,
	/// then ApplyLit commits them, so a bulb that stays lit between traces does not replay its
	/// animation.
	/// </summary>
	private void UpdateLaser()
	{
		if (this.m_bLaserDirty)
		{
			int i = 0;
			while (i < this.m_beams.Count)
			{
				UnityEngine.Object.DestroyObject(this.m_beams[i].gameObject);
				i++;
			}
			i = 0;
			while (i < this.m_objs.Count)
			{
				this.m_objs[i].SetLitTemp(false);
				i++;
			}
			this.m_beams.Clear();
			this.m_bombHitObj = null;
			this.m_laserDepth = 0;
			i = 0;
			while (i < this.m_objs.Count)
			{
				if (this.m_objs[i].GetObjType() == tLQObj.eObjType.Laser)
				{
					if (this.m_objs[i].LaserActive())
					{
						// A laser that is not placed on a cell emits nothing; tracing starts from
						// the cell it sits on, not from the laser itself.
						if (this.m_objs[i].m_onTarget != null)
						{
							tLQObj target = this.m_objs[i].m_onTarget.GetComponent<tLQObj>();
							this.DrawLaserFrom(target.GetGridX(), target.GetGridY(), this.m_objs[i].GetRotation());
						}
					}
				}
				i++;
			}
			bool anyNewlyLit = false;
			this.m_numLit = 0;
			i = 0;
			while (i < this.m_objs.Count)
			{
				if (this.m_objs[i].ApplyLit())
				{
					anyNewlyLit = true;
				}
				if (this.m_objs[i].IsLit())
				{
					this.m_numLit++;
				}
				i++;
			}
			if (anyNewlyLit)
			{
				// Pitch rises with progress from 0.75 to 1.25; for example, 2 of 4 bulbs lit gives
				// 0.75 + 0.5 * 0.5 = 1.0.
				float pitch = 0.75f + (float)this.m_numLit / (float)this.m_numBulbs * 0.5f;
				tSound.Get().PlayLevelSFX(tLevelSound.eSfx.LQConnection, tSound.Priority.Med, pitch);
			}
			this.CheckForComplete();
			this.m_bLaserDirty = false;
		}
	}

	/// <summary>
	/// Walks cell by cell from (x0, y0) in direction dir (0 to 7), stopping before it would leave
	/// the grid or at a blocking piece. Bulbs are lit and the beam passes through them. Mirrors,
	/// splitters and prisms end this segment and start new segments from their cell, and the
	/// segment itself is drawn only after those branches return.
	/// </summary>
	private void DrawLaserFrom(int x0, int y0, int dir)
	{
		int x = x0;
		int y = y0;
		bool stopped = false;
		while (!stopped)
		{
			int dx = this.m_deltas[dir * 2];
			int dy = this.m_deltas[dir * 2 + 1];
			// Edge checks run before the step, so the beam stops on the last cell; for example,
			// with width 5, x = 4 and dx = 1, it stops at x = 4.
			if (dx < 0 && x <= 0)
			{
				stopped = true;
			}
			else if (dx > 0 && x >= this.m_gridWidth - 1)
			{
				stopped = true;
			}
			if (dy < 0 && y <= 0)
			{
				stopped = true;
			}
			else if (dy > 0 && y >= this.m_gridHeight - 1)
			{
				stopped = true;
			}
			if (!stopped)
			{
				x += dx;
				y += dy;
				tLQObj cell = this.GetCell(x, y);
				if (cell.m_objectOn != null)
				{
					tLQObj obj = cell.m_objectOn.GetComponent<tLQObj>();
					// Because + binds tighter than &, this is (dir + rotation) & 7: the incoming
					// direction relative to the piece's rotation. For example, dir 6 and rotation
					// 3 give 9 & 7 = 1.
					int relDir = dir + obj.GetRotation() & 7;
					switch (obj.GetObjType())
					{
					case tLQObj.eObjType.Laser:
						stopped = true;
						break;
					case tLQObj.eObjType.Bulb:
						obj.SetLitTemp(true);
						break;
					case tLQObj.eObjType.Wall:
						stopped = true;
						break;
					case tLQObj.eObjType.Mirror:
					case tLQObj.eObjType.DoubleMirror:
						stopped = true;
						// Odd relative directions turn the beam by 90 degrees (plus or minus 2
						// steps); even ones hit the back of the mirror and end the beam. For
						// example, relDir 1 with dir 6 continues in direction (6 + 2) & 7 = 0.
						if (relDir == 5)
						{
							this.DrawLaserFrom(x, y, dir + 2 & 7);
						}
						else if (relDir == 7)
						{
							this.DrawLaserFrom(x, y, dir - 2 & 7);
						}
						else if (relDir == 1)
						{
							this.DrawLaserFrom(x, y, dir + 2 & 7);
						}
						else if (relDir == 3)
						{
							this.DrawLaserFrom(x, y, dir - 2 & 7);
						}
						break;
					case tLQObj.eObjType.Splitter:
						stopped = true;
						// A splitter only emits when the beam hits it at relative direction 0,
						// sending two beams at plus and minus 2 steps.
						if (relDir == 0)
						{
							this.DrawLaserFrom(x, y, dir + 2 & 7);
							this.DrawLaserFrom(x, y, dir - 2 & 7);
						}
						break;
					case tLQObj.eObjType.Prism:
						stopped = true;
						// A prism bends by one 45-degree step: relDir 7 turns by +1 and relDir 4
						// by -1; any other relDir blocks the beam.
						if (relDir == 7)
						{
							this.DrawLaserFrom(x, y, dir + 1 & 7);
						}
						else if (relDir == 4)
						{
							this.DrawLaserFrom(x, y, dir - 1 & 7);
						}
						break;
					case tLQObj.eObjType.Bomb:
						stopped = true;
						this.m_bombHitObj = obj;
						break;
					}
				}
			}
		}
		// Counts drawn segments for the current trace; it is reset to 0 at the start of
		// UpdateLaser.
		this.m_laserDepth++;
		this.DrawLaser(x0, y0, x, y);
	}

	/// <summary>
	/// Places one beam between two cell centres: the beam sits at the midpoint and is rotated so
	/// its local up axis points along the segment. For delta (1, 0), Atan2(1, 0) is 90 degrees, so
	/// the angle is -90 degrees. Its length scale is the distance divided by m_laserScaleModifier;
	/// for example, 3 units with the default 1.5 gives 2.
	/// </summary>
	private void DrawLaser(int x0, int y0, int x1, int y1)
	{
		tLQObj fromCell = this.GetCell(x0, y0);
		tLQObj toCell = this.GetCell(x1, y1);
		tLQObj beam = (tLQObj)UnityEngine.Object.Instantiate(this.m_objPrefabs[(int)tLQObj.eObjType.Beam]);
		beam.Show(true);
		beam.transform.parent = this.m_gridBeams.transform;
		Vector3 delta = toCell.transform.localPosition - fromCell.transform.localPosition;
		beam.transform.localPosition = fromCell.transform.localPosition + delta * 0.5f;
		float angle = -Mathf.Atan2(delta.x, delta.y);
		angle *= Mathf.Rad2Deg;
		beam.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
		float lengthScale = delta.magnitude / this.m_laserScaleModifier;
		beam.transform.localScale = new Vector3(4f, lengthScale, 1f);
		this.m_beams.Add(beam);
	}

	private void UpdateEditorLogic()
	{
		int i = 0;
		if (tButtonManager.Get().m_droppedObject != null)
		{
			tLQObj dropped = tButtonManager.Get().m_droppedObject.GetComponent<tLQObj>();
			if (dropped != null)
			{
				if (dropped.m_onTarget != null)
				{
					// In the editor, a dropped piece that landed on a cell joins the level, and a
					// piece dropped off the grid is destroyed.
					if (!this.m_objs.Contains(dropped))
					{
						this.m_objs.Add(dropped);
					}
				}
				else
				{
					if (this.m_objs.Contains(dropped))
					{
						this.m_objs.Remove(dropped);
					}
					UnityEngine.Object.DestroyObject(dropped.gameObject);
				}
				// Sweeps out every other piece left off the grid; i is decremented after RemoveAt
				// so the element that shifted into slot i is checked too.
				for (i = 0; i < this.m_objs.Count; i++)
				{
					if (this.m_objs[i] != null && this.m_objs[i].m_onTarget == null)
					{
						tLQObj obj = this.m_objs[i];
						this.m_objs.RemoveAt(i);
						i--;
						UnityEngine.Object.DestroyObject(obj.gameObject);
					}
				}
				this.m_bLaserDirty = true;
			}
		}
	}

	private void UpdateLevelLogic()
	{
		if (this.m_bombHitObj == null)
		{
			this.m_bombTimer = 0f;
		}
		else
		{
			// The alarm plays only on the first frame of a bomb hit; the timer resets to 0
			// whenever the beam stops hitting the bomb.
			if (this.m_bombTimer == 0f)
			{
				tSound.Get().PlayLevelSFX(tLevelSound.eSfx.LQBombAlarm, tSound.Priority.High);
			}
			this.m_bombTimer += tGameTime.Get().Delta();
			if (this.m_bombTimer > 2f)
			{
				this.m_state.SetMain((int)eState.Bomb);
			}
		}
	}

	private void CalcMousePos()
	{
		Camera game3DCamera = tGameControl.Get().m_game3DCamera;
		Vector3 mousePosition = Input.mousePosition;
		this.m_bMouseValid = false;
		Ray ray = new Ray(Vector3.zero, Vector3.up);
		RaycastHit raycastHit = default(RaycastHit);
		ray = game3DCamera.ScreenPointToRay(mousePosition);
		// Casts up to 50 units against the layers the game camera renders; if nothing is hit,
		// m_bMouseValid stays false and m_mousePos keeps its last value.
		if (Physics.Raycast(ray, out raycastHit, 50f, game3DCamera.cullingMask))
		{
			if (raycastHit.collider.gameObject)
			{
				this.m_mousePos = raycastHit.point;
				this.m_bMouseValid = true;
			}
		}
	}

	private tLQObj GetMouseOnObj()
	{
		tLQObj closest = null;
		// Only draggable pieces whose centre is within 1 world unit of the mouse hit point are
		// picked (squared distance < 1), and the closest one wins.
		float closestDist = 1f;
		if (this.m_bMouseValid)
		{
			for (int i = 0; i < this.m_objs.Count; i++)
			{
				tLQObj obj = this.m_objs[i];
				if (obj != null)
				{
					if (obj.IsDragable())
					{
						Vector3 offset = obj.transform.position - this.m_mousePos;
						if (offset.sqrMagnitude < closestDist)
						{
							closest = obj;
							closestDist = offset.sqrMagnitude;
						}
					}
				}
			}
		}
		return closest;
	}

	/// <summary>
	/// Clears the previous level, builds a grid of width by height cells centred on the origin,
	/// then reads lines of the form Obj,Type,x,y,rotation; lines that do not start with Obj are
	/// skipped. m_gridWidth and m_gridHeight must already be set.
	/// </summary>
	public void SetupLevel(string levelData)
	{
		tLQInventory.Get().Init();
		if (this.m_objs.Count > 0)
		{
			int j = 0;
			while (j < this.m_objs.Count)
			{
				UnityEngine.Object.DestroyObject(this.m_objs[j].gameObject);
				j++;
			}
		}
		this.m_objs.Clear();
		if (this.m_cells != null)
		{
			int j = 0;
			while (j < this.m_cells.Length)
			{
				UnityEngine.Object.DestroyObject(this.m_cells[j].gameObject);
				j++;
			}
		}
		this.m_numBulbs = 0;
		int i = 0;
		this.m_gridSize = this.m_gridWidth * this.m_gridHeight;
		this.m_cells = new tLQObj[this.m_gridSize];
		float cellWidth = 1f;
		float cellHeight = 1f;
		// For width 4, startX is -2 + 0.5 = -1.5, giving columns at -1.5, -0.5, 0.5 and 1.5; row 0
		// is the top row because Y decreases with row.
		float startX = -this.m_gridWidth * cellWidth * 0.5f + cellWidth * 0.5f;
		float startY = this.m_gridHeight * cellHeight * 0.5f - cellHeight * 0.5f;
		for (int row = 0; row < this.m_gridHeight; row++)
		{
			float posY = startY - row * cellHeight;
			for (int col = 0; col < this.m_gridWidth; col++)
			{
				tLQObj cell = this.CreateObjInstance(tLQObj.eObjType.Cell);
				cell.transform.parent = this.m_gridCells.transform;
				float posX = startX + col * cellWidth;
				cell.transform.localPosition = new Vector3(posX, posY, 0f);
				cell.SetGridPos(col, row);
				cell.Setup(false);
				this.SetCell(col, row, cell);
				i++;
			}
		}
		if (levelData != null)
		{
			string data = levelData.Replace("\r", string.Empty);
			string[] lines = data.Split('\n');
			i = 0;
			while (i < lines.Length)
			{
				string[] fields = lines[i].Split(',');
				if (fields[0] == "Obj")
				{
					tLQObj.eObjType objType = tLQObj.eObjType.None;
					switch (fields[1])
					{
					case "Laser":
						objType = tLQObj.eObjType.Laser;
						break;
					case "Bulb":
						objType = tLQObj.eObjType.Bulb;
						this.m_numBulbs++;
						break;
					case "Wall":
						objType = tLQObj.eObjType.Wall;
						break;
					case "Mirror":
						objType = tLQObj.eObjType.Mirror;
						break;
					case "Splitter":
						objType = tLQObj.eObjType.Splitter;
						break;
					case "DMirror":
						objType = tLQObj.eObjType.DoubleMirror;
						break;
					case "Prism":
						objType = tLQObj.eObjType.Prism;
						break;
					case "Bomb":
						objType = tLQObj.eObjType.Bomb;
						break;
					}
					int x = Convert.ToInt32(fields[2]);
					int y = Convert.ToInt32(fields[3]);
					int rotation = Convert.ToInt32(fields[4]);
					tLQObj gridCell = this.GetCell(x, y);
					Vector3 localPosition = gridCell.transform.localPosition;
					// Walls always use rotation 0, whatever the data says.
					if (objType == tLQObj.eObjType.Wall)
					{
						rotation = 0;
					}
					tLQObj obj = this.CreateObjInstance(objType);
					obj.transform.parent = this.m_gridObjs.transform;
					obj.transform.localPosition = localPosition;
					obj.SetOrigin();
					obj.Setup(false);
					if (tGameControl.Get().m_bEditing)
					{
						obj.m_bCanDrag = true;
						obj.SetRotation(rotation);
						this.SnapObjectToGrid(obj);
					}
					else if (obj.IsDragable())
					{
						tLQInventory.Get().AddItem(obj);
						obj.InInventory(true);
					}
					else
					{
						obj.SetRotation(rotation);
						obj.InInventory(false);
						this.SnapObjectToGrid(obj);
					}
					this.m_objs.Add(obj);
				}
				i++;
			}
		}
		// Clears the lit count so completion is not checked against the previous level's tally.
		this.m_numLit = 0;
	}

	private tLQObj CreateObjInstance(tLQObj.eObjType objType)
	{
		return (tLQObj)UnityEngine.Object.Instantiate(this.m_objPrefabs[(int)objType]);
	}

	/// <summary>
	/// Links the object to the nearest cell by squared local distance (only cells closer than 100
	/// units count), first unlinking any object that cell held. In play mode, a cell holding a
	/// fixed piece stops accepting drops.
	/// </summary>
	public void SnapObjectToGrid(tLQObj obj)
	{
		float closestDist = 10000f;
		int closestIndex = -1;
		for (int i = 0; i < this.m_gridSize; i++)
		{
			Vector3 offset = obj.transform.localPosition - this.m_cells[i].transform.localPosition;
			float sqrMagnitude = offset.sqrMagnitude;
			if (sqrMagnitude < closestDist)
			{
				closestDist = sqrMagnitude;
				closestIndex = i;
			}
		}
		if (closestIndex != -1)
		{
			tLQObj cell = this.m_cells[closestIndex];
			tButton objectOn = cell.m_objectOn;
			if (objectOn != null)
			{
				objectOn.m_onTarget = null;
			}
			cell.m_objectOn = obj.GetComponent<tButton>();
			obj.m_onTarget = cell.GetComponent<tButton>();
			if (!tGameControl.Get().m_bEditing)
			{
				cell.m_bCanReceive = obj.m_bCanDrag;
			}
		}
	}

	/// <summary>
	/// Cells are stored row-major: index y * m_gridWidth + x, so in a width-5 grid, (2, 1) is index
	/// 7.
	/// </summary>
	private void SetCell(int x, int y, tLQObj cell)
	{
		this.m_cells[y * this.m_gridWidth + x] = cell;
	}

	private tLQObj GetCell(int x, int y)
	{
		return this.m_cells[y * this.m_gridWidth + x];
	}

	private void OnTargetClicked(tButton button)
	{
		tLQObj obj = button.GetComponent<tLQObj>();
		// Rotates a draggable piece one step back only if it was on a cell when pressed, then
		// forces the laser to be traced again.
		if (obj != null && obj.m_bCanDrag && button.m_wasOnTarget != null)
		{
			obj.Rotate(-1);
			this.m_bLaserDirty = true;
		}
	}

	private void LevelComplete()
	{
		this.m_state.SetMain((int)eState.Completed);
		tGameControl.Get().Completed();
	}

	private void LevelFailed()
	{
		this.m_state.SetMain((int)eState.Failed);
	}

	/// <summary>
	/// Writes the same Obj,Type,x,y,rotation lines that SetupLevel reads, snapping each piece
	/// first. It returns null and sets the editor error text as soon as any piece is off the grid.
	/// </summary>
	public string CreateSaveBuffer()
	{
		string buffer = string.Empty;
		string[] typeNames = new string[]
		{
			"None",
			"Cell",
			"Laser",
			"Bulb",
			"Wall",
			"Mirror",
			"Splitter",
			"DMirror",
			"Prism",
			"Bomb"
		};
		for (int i = 0; i < this.m_objs.Count; i++)
		{
			tLQObj obj = this.m_objs[i];
			if (obj != null)
			{
				// The +1 offset is because eObjType.None is -1, so Cell (0) maps to "Cell" at
				// index 1.
				buffer = buffer + "Obj," + typeNames[(int)obj.GetObjType() + 1] + ",";
				this.SnapObjectToGrid(obj);
				if (obj.m_onTarget != null)
				{
					tLQObj cell = obj.m_onTarget.GetComponent<tLQObj>();
					buffer = buffer + cell.GetGridX() + "," + cell.GetGridY() + "," + this.m_objs[i].GetRotation() + "\r\n";
				}
				else
				{
					tEditorMenuScreen.Get().m_errorMessage = "Object not on the grid";
					return null;
				}
			}
		}
		return buffer;
	}

	public int m_gridWidth;

	public int m_gridHeight;

	public GameObject m_gridCells;

	public GameObject m_gridObjs;

	public GameObject m_gridBeams;

	public tLQInventory m_inventory;

	private int m_gridSize;

	private tLQObj[] m_cells;

	public tLQObj[] m_objPrefabs;

	public Animation m_background;

	public BoxCollider m_collision;

	private List<tLQObj> m_objs = new List<tLQObj>();

	private List<tLQObj> m_beams = new List<tLQObj>();

	/// <summary>
	/// Divisor that turns a beam's world length into its Y scale.
	/// </summary>
	public float m_laserScaleModifier = 1.5f;

	private Vector3 m_mousePos;

	private Vector3 m_mousePressedPos;

	private bool m_bMouseValid;

	private tLQObj m_mouseOnObj;

	private tLQObj m_bombHitObj;

	private float m_bombTimer;

	/// <summary>
	/// Starts true so the first update after setup traces the laser.
	/// </summary>
	private bool m_bLaserDirty = true;

	private int m_laserDepth;

	/// <summary>
	/// Eight (dx, dy) pairs, one per direction 0 to 7: index dir * 2 holds dx and index dir * 2 + 1
	/// holds dy.
	/// </summary>
	private int[] m_deltas = new int[]
	{
		0,
		-1,
		1,
		-1,
		1,
		0,
		1,
		1,
		0,
		1,
		-1,
		1,
		-1,
		0,
		-1,
		-1
	};

	private int m_numBulbs;

	private int m_numLit;

	/// <summary>
	/// Ensures the laser is traced again only once per press, when the hold passes 0.5.
	/// </summary>
	private bool m_bDraggingDirtyFlag;

	private tState m_state = new tState();

	private static tLQGameManager s_instance = null;

	private enum eState
	{
		Idle,
		StartPlay,
		Playing,
		Debounce,
		Pressed,
		Completed,
		Bomb,
		Failed
	}

}
