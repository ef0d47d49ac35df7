/*
 * Connects the chemical reaction game to the shared game control. At Start it records the game
 * type and, when tGlobals exists, the level number. Level setup, restart and save requests are
 * passed to the tChemicalGameManager singleton. A button can also spawn a copy of its
 * tChemicalObj, and the copy takes over the drag at once.
 */
using UnityEngine;

public class tChemicalControl : tGameControl
{
	private void OnNewObjectButtonPressed(tButton button)
	{
		AddNewObject(button);
	}

	private void Start()
	{
		m_gameType = tGameData.eGameType.ChemicalReaction;

		if (tGlobals.Get() != null)
		{
			m_levelNum = tGlobals.Get().m_levelNum;
		}
	}
	
	public override void SetUpLevel()
	{

		tChemicalGameManager.Get().SetupLevel(m_levelData);
		tChemicalGameManager.Get().Play();
	}

	public override void RestartLevel()
	{
		// Unlike SetUpLevel, restarting also calls StartPlay directly after Play.
		tChemicalGameManager.Get().SetupLevel(m_levelData);
		tChemicalGameManager.Get().Play();
		tChemicalGameManager.Get().StartPlay();
	}

	private void AddNewObject(tButton button)
	{
		tChemicalGameManager gm = tChemicalGameManager.Get();
		
		//create new object
		tChemicalObj origObj = button.GetComponent<tChemicalObj>();
		// The copy starts where the button's object is and is parented under the manager's grid
		// objects.
		tChemicalObj newObj = (tChemicalObj)GameObject.Instantiate(origObj);
		newObj.transform.position = origObj.transform.position;
		newObj.transform.parent = gm.m_gridObjs.transform;
		newObj.Setup(true);
		
		//attach new object to dragging
		tButton origButton = origObj.GetComponent<tButton>();
		tButton newButton = newObj.GetComponent<tButton>();
		// The drag moves to the copy: the button manager tracks the new button, the copy takes the
		// original's pointer offset, and the original stops dragging.
		tButtonManager.Get().m_mouseOnObj = newButton;
		newButton.m_mouseOffset = origButton.m_mouseOffset;
		origButton.SetDragging(false);
		newButton.SetDragging(true);
	}

	public override string CreateSaveBuffer()
	{
		return tChemicalGameManager.Get().CreateSaveBuffer();
	}
}
