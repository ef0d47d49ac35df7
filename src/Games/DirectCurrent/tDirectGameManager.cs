/*
 * Runs the DirectCurrent puzzle. SetupLevel reads lines of the form "Obj,type,x,y" and places
 * objects on the grid, mapping coordinates from 0 to 1000 across the grid collider's bounds.
 * CreateSaveBuffer writes the same format back out. Play sets the StartPlay state, and LateUpdate
 * then calls StartPlay and switches to Playing. Each Playing frame handles editor drops, marks the
 * beams dirty while something is dragged, and places one beam between each pair of consecutive
 * power objects. It lights each Component1 object that lies near a beam. When no drag is active
 * and every Component1 is lit, the level is complete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class tDirectGameManager : MonoBehaviour
{
	private enum eState
	{
		Idle,
		StartPlay,
		Playing,
		Completed,
	}

	public GameObject m_grid;
	public tDirectObj[] m_prefabs;
	public GameObject[] m_inventoryObjs;
	/// <summary>
	/// Each beam's y scale is its distance divided by this factor; a distance of 0.786 gives a
	/// scale of 2.
	/// </summary>
	public float m_laserAdjustFactor = 0.393f;

	private List<tDirectObj>m_objs = new List<tDirectObj>();
	private List<tDirectObj>m_beams = new List<tDirectObj>();
	private List<Vector3>m_powerPos = new List<Vector3>();
	private Vector3 m_gridTL = Vector3.zero;
	private Vector3 m_gridBR = Vector3.zero;
	/// <summary>
	/// UpdateLasers recomputes only while this is set and clears it afterwards.
	/// </summary>
	private bool m_bLaserDirty = true;


	private tState		m_state = new tState();

	public void Play()
	{
		m_state.SetMain((int)eState.StartPlay);
	}

	public bool InputAllowed()
	{
		return m_state.GetMain() == (int)eState.Playing && !tGlobals.Get().GamePaused();
	}

	private static tDirectGameManager	s_instance	= null;

	public static tDirectGameManager Get()
	{
		return s_instance;
	}

	void Awake ()
	{ 
		s_instance = this;
	}

	void LateUpdate()
	{
		m_state.Update();

		switch((eState)m_state.GetMain())
		{
		case eState.Idle:
			break;
		case eState.StartPlay:
			switch(m_state.GetSub())
			{
			case 0:
				// StartPlay runs only once the state's timer has moved past zero.
				if (m_state.GetTime() > 0.0f)
				{
					StartPlay();
					m_state.SetMain((int)eState.Playing);
				}
				break;
			}
			break;
		case eState.Playing:
			if (tGameControl.Get().m_bEditing)
			{
				UpdateEditorLogic();
			}
			UpdateLevelLogic();

			// The drop is cleared after both logic passes have read it, so each drop is handled in
			// one frame.
			tButtonManager.Get().m_droppedObject = null;

			UpdateLasers();

			if (!tButtonManager.Get().IsDragging())
			{
				CheckForComplete();
			}
			break;
		case eState.Completed:
			break;
		}
	}

	public void StartPlay()
	{
		for (int i=0; i<m_objs.Count; i++)
		{
			m_objs[i].Show(true);
		}
		tButtonManager.Get().Initialise();
		tGameControl.Get().SetTimerRunning(true);
		tSound.Get().PlayLevelMusic(tLevelSound.eMusic.ThemeTune);
		
		m_bLaserDirty = true;
		UpdateLasers();
	}

	private void UpdateEditorLogic()
	{
		if (tButtonManager.Get().m_droppedObject != null)
		{
			tDirectObj obj = tButtonManager.Get().m_droppedObject.GetComponent<tDirectObj>();
			if (obj != null)
			{
				Vector3 objPos = obj.transform.position;
				// An object dropped strictly inside the grid bounds is kept and added only once. A
				// drop outside removes the object from the list and destroys it.
				if (objPos.x > m_gridTL.x && objPos.x < m_gridBR.x && objPos.y > m_gridTL.y && objPos.y < m_gridBR.y)
				{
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

				// Beams are rebuilt because the drop may have changed the number of power objects.
				CreateLasers();
				m_bLaserDirty = true;
			}
		}
	}

	private void UpdateLevelLogic()
	{
		if (tButtonManager.Get().m_droppedObject != null)
		{
			if (!tButtonManager.Get().m_droppedObject.IsClicked())
			{
				tSound.Get().PlayLevelSFX(tLevelSound.eSfx.WhatsAppNext, tSound.Priority.Med);
			}
		}

		if (tButtonManager.Get().IsDragging())
		{
			m_bLaserDirty = true;
		}
	}

	private void CreateLasers()
	{
		for (int i=0; i<m_beams.Count; i++)
		{
			DestroyObject(m_beams[i].gameObject);
		}
		m_beams.Clear();

		int numPowerObjs = 0;
		for (int i=0; i<m_objs.Count; i++)
		{
			if (m_objs[i] != null && m_objs[i].GetObjType() == tDirectObj.eObjType.Power)
			{
				numPowerObjs++;
			}
		}
		// Worked counts: 0 power objects give -1 beams and the loop runs zero times; 1 gives 0; 2
		// gives 1; 3 gives 3; 4 gives 4. From 3 upward the beams close back to the first power
		// object.
		int numBeams = numPowerObjs;
		if (numPowerObjs < 3)//number of lasers is one less than number of objects - but when it's 2 have one lasers, 1= none, since there is a single object not 'off' that will never be lit anyway. and no power objects is obviously none.
		{
			numBeams--;
		}

		for (int i=0; i<numBeams; i++)
		{
			// Prefabs are indexed by eObjType value, so m_prefabs must follow the enum order.
			tDirectObj beam = (tDirectObj)Instantiate(m_prefabs[(int)tDirectObj.eObjType.Beam]);
			beam.transform.parent = m_grid.transform;
			m_beams.Add(beam);
		}
	}

	private void UpdateLasers()
	{
		if (m_bLaserDirty)
		{
			int numObjs = m_objs.Count;
			int numComponents = 0;
			int numLit = 0;
			// Lit flags run parallel to m_objs by index.
			bool[] bLitObjs = new bool[numObjs];
			for (int i=0; i<numObjs; i++)
			{
				bLitObjs[i] = false;
			}
			m_powerPos.Clear();
			for (int i=0; i<m_objs.Count; i++)
			{
				if (m_objs[i] != null && m_objs[i].GetObjType() == tDirectObj.eObjType.Power)
				{
					m_powerPos.Add(m_objs[i].transform.localPosition);
				}
			}
			for (int i=0; i<m_beams.Count; i++)
			{
				// Beam i joins power i to the next one, and the last beam wraps to 0. With 3 beams
				// the pairs are (0,1), (1,2) and (2,0). A single beam joins (0,1).
				int i2 = (i < m_beams.Count-1 || m_beams.Count <= 1) ? (i+1) : 0;
				Vector3 delta = m_powerPos[i2] - m_powerPos[i];
				Vector3 pos = m_powerPos[i] + delta*0.5f;
				m_beams[i].transform.localPosition = pos;
				// This angle turns the beam's local y axis along delta. A delta of (1,0) gives
				// Atan2(1,0) = 90°, negated to -90°.
				float rot = -Mathf.Atan2(delta.x, delta.y);
				rot *= Mathf.Rad2Deg;
				m_beams[i].transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, rot));

				float dist = delta.magnitude;
				float length = dist / m_laserAdjustFactor;
				m_beams[i].transform.localScale = new Vector3(1.0f, length, 1.0f);

				//see how many are touching
				numComponents = 0;
				for (int ii=0; ii<m_objs.Count; ii++)
				{
					if (m_objs[ii] != null && m_objs[ii].GetObjType() == tDirectObj.eObjType.Component1)
					{
						numComponents++;
						float distToBeam = DistanceToLine(m_powerPos[i], m_powerPos[i2], m_objs[ii].transform.localPosition);
						// An object is lit within 0.125 local units of the beam segment. numLit
						// counts each object once, even if several beams reach it.
						if (distToBeam < 0.5f*0.25f)
						{
							if (!bLitObjs[ii])
							{
								numLit++;
							}
							bLitObjs[ii] = true;
						}
					}
				}
			}

			// Lightness is the fraction of components lit. With 2 of 4 lit it is 0.5, giving
			// (0.25, 0.25, 0, 0.5); with all lit, red is 0.5 and green is 0. Every object and beam
			// gets this one colour.
			float lightness = (numComponents > 0) ? (float)numLit / (float)numComponents : 0.0f;
			Color col = new Color(0.5f*lightness, 0.5f*(1.0f-lightness), 0.0f, 0.5f);
			for (int i=0; i<numObjs; i++)
			{
				m_objs[i].SetColour(col);
				m_objs[i].SetLit(bLitObjs[i]);
			}
			for (int i=0; i<m_beams.Count; i++)
			{
				m_beams[i].SetColour(col);
			}
			m_bLaserDirty = false;
		}
	}

	public void SetupLevel(string levelData)
	{
		//delete any existing
		if (m_objs.Count > 0)
		{
			for (int i = 0; i < m_objs.Count; i++)
			{
				DestroyObject(m_objs[i].gameObject);
			}
		}
		// Beams are rebuilt by CreateLasers at the end of setup.
		m_objs.Clear();
		
		// The collider's world-space min and max serve as the grid corners for placement, drop
		// checks and saving.
		m_gridTL = m_grid.collider.bounds.min;
		m_gridBR = m_grid.collider.bounds.max;
		Vector3 gridSize = m_gridBR - m_gridTL;

		int invIndex = 0;
		if (levelData != null)
		{
			string levelText = levelData.Replace("\r", string.Empty);

			string[] lines = levelText.Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				// Lines whose first field is not "Obj" are ignored.
				string[] items = lines[i].Split(',');
				if (items[0] == "Obj")
				{
					tDirectObj.eObjType objType = tDirectObj.GetObjTypeFromString(items[1]);
					// Coordinates are integers clamped to 0 to 1000 and scaled to the grid. On a
					// grid 4 wide, x=500 gives 2, plus m_gridTL.x, and is assigned as a local
					// position.
					float posX = Convert.ToInt32(items[2]);
					float posY = Convert.ToInt32(items[3]);
					posX = Mathf.Clamp(posX, 0.0f, 1000.0f);
					posY = Mathf.Clamp(posY, 0.0f, 1000.0f);
					posX = posX * gridSize.x / 1000.0f;
					posY = posY * gridSize.y / 1000.0f;
					posX += m_gridTL.x;
					posY += m_gridTL.y;

					tDirectObj newObj = (tDirectObj)Instantiate(m_prefabs[(int)objType]);
					newObj.Setup(tGameControl.Get().m_bEditing);
					newObj.SetLimits(m_gridTL, m_gridTL + gridSize);
					newObj.transform.parent = m_grid.transform;
					// Outside the editor, power objects start in the inventory slots in order. The
					// index stops at the last slot, so any extra power objects share that slot.
					if (newObj.GetObjType() == tDirectObj.eObjType.Power && !tGameControl.Get().m_bEditing)
					{
						newObj.transform.position = m_inventoryObjs[invIndex].transform.position;
						if (invIndex < m_inventoryObjs.Length-1)
						{
							invIndex++;
						}
					}
					else
					{
						newObj.transform.localPosition = new Vector3(posX, posY, 0.0f);
					}
					m_objs.Add(newObj);
				}
			}
		}

		CreateLasers();
	}

	private void CheckForComplete()
	{
		// While editing, the level never completes. Otherwise it completes when no Component1 is
		// unlit, which includes levels with none.
		if (!tGameControl.Get().m_bEditing)
		{
			bool bComplete = true;
			for (int i=0; i<m_objs.Count; i++)
			{
				tDirectObj obj = m_objs[i];
				if (obj != null && obj.GetObjType() == tDirectObj.eObjType.Component1 && !obj.IsLit())
				{
					bComplete = false;
					break;
				}
			}
			if (bComplete)
			{
				LevelComplete();
			}
		}
	}

	private void LevelComplete()
	{
		m_state.SetMain((int)eState.Completed);
		tGameControl.Get().Completed();
	}

	public string CreateSaveBuffer()
	{
		string buffer = string.Empty;

		// This inverts the mapping in SetupLevel, truncating to int. SetupLevel strips the "\r"
		// from each written line.
		Vector3 gridSize = m_gridBR - m_gridTL;
		for (int i=0; i<m_objs.Count; i++)
		{
			tDirectObj obj = m_objs[i];
			if (obj != null)
			{
				buffer += "Obj,";
				buffer += tDirectObj.GetObjTypeString(obj.GetObjType()) + ",";
				Vector3 pos = obj.transform.localPosition;
				pos -= m_gridTL;
				float posX = pos.x / gridSize.x * 1000.0f;
				float posY = pos.y / gridSize.y * 1000.0f;
				buffer += ((int)posX).ToString() + "," + ((int)posY).ToString() + "\r\n";
			}
		}


		return buffer;
	}

	/// <summary>
	/// Returns the distance from pt to the segment v0–v1. A zero-length segment gives the distance
	/// to v0. A point whose projection falls beyond either end returns 1000, far above the lighting
	/// threshold.
	/// </summary>
	private float DistanceToLine(Vector3 v0, Vector3 v1, Vector3 pt)
	{
		Vector3 v = v1 - v0;
		float l2 = v.sqrMagnitude;
		if (l2 == 0.0f)
		{
			return (pt - v0).magnitude;
		}
		Vector3 w = pt - v0;
		float t = Vector3.Dot(w, v) / l2;
		if (t < 0.0f || t > 1.0f)
		{
			return 1000.0f;
		}
		
		Vector3 proj = v0 + t * v;
		return (pt - proj).magnitude;
	}
}
