/*
 * Connects Laser Quest to the shared game control. Start picks the game type and level. Setting up
 * and restarting both hand m_levelData to tLQGameManager and start play. Saving is delegated to
 * the manager. A palette button press becomes a dragged copy on the grid.
 */
using UnityEngine;

public class tLQControl : tGameControl
{
	void OnNewObjectButtonPressed(tButton button)
	{
		AddNewObject(button);
	}

	// Use this for initialization
	void Start()
	{
		m_gameType = tGameData.eGameType.LaserQuest;

		// When tGlobals is absent, m_levelNum keeps whatever value it already had.
		if (tGlobals.Get() != null)
		{
			m_levelNum = tGlobals.Get().m_levelNum;
		}
	}

	public override void SetUpLevel()
	{
		tLQGameManager.Get().SetupLevel(m_levelData);
		tLQGameManager.Get().Play();
	}

	public override void RestartLevel()
	{
		tLQGameManager.Get().SetupLevel(m_levelData);
		tLQGameManager.Get().Play();
	}

	void AddNewObject(tButton button)
	{
		// Copy the palette object onto the grid and drag the copy instead
		tLQObj lobj = button.GetComponent<tLQObj>();

		tLQObj newObj = (tLQObj)Instantiate(lobj);
		newObj.transform.position = lobj.transform.position;
		newObj.transform.parent = tLQGameManager.Get().m_gridObjs.transform;
		newObj.Setup(true);

		// Handing the copy the mouse focus and the palette piece's mouse offset, then swapping the
		// dragging flags, lets the drag begun on the palette carry on with the copy.
		tButtonManager.Get().m_mouseOnObj = newObj;
		newObj.m_mouseOffset = lobj.m_mouseOffset;

		lobj.SetDragging(false);
		newObj.SetDragging(true);
	}

	public override string CreateSaveBuffer()
	{
		return tLQGameManager.Get().CreateSaveBuffer();
	}
}
