/*
 * Runs the DirectCurrent game on top of tGameControl. Start records the game type and takes the
 * level number from tGlobals when one exists; level setup, restart and saving are all handed to
 * the tDirectGameManager singleton.
 */
using UnityEngine;

public class tDirectControl : tGameControl 
{
	void OnNewObjectButtonPressed( tButton button )
	{
		AddNewObject( button );
	}

	void Start()
	{
		m_gameType = tGameData.eGameType.DirectCurrent;

		if( tGlobals.Get() != null )
		{
			m_levelNum = tGlobals.Get().m_levelNum;
		}
	}
	
	public override void SetUpLevel()
	{
		tDirectGameManager.Get().SetupLevel( m_levelData );
		tDirectGameManager.Get().Play();
	}
	
	public override void RestartLevel()
	{
		tDirectGameManager.Get().SetupLevel( m_levelData );
		tDirectGameManager.Get().Play();
		// Unlike SetUpLevel, a restart also calls StartPlay straight after Play.
		tDirectGameManager.Get().StartPlay();
	}
	
	void AddNewObject( tButton button )
	{
		tDirectGameManager cmgr = tDirectGameManager.Get();
		
		tDirectObj buttonSource = button.GetComponent<tDirectObj>();
		
		// The pressed button's tDirectObj is cloned, placed under the manager's grid and limited
		// to the bounds of the grid's collider.
		tDirectObj cobj = (tDirectObj)tDirectObj.Instantiate( buttonSource );
		cobj.transform.position			= buttonSource.transform.position;
		cobj.transform.parent			= cmgr.m_grid.transform;
		
		cobj.Setup( true );
		cobj.SetLimits( cmgr.m_grid.collider.bounds.min, cmgr.m_grid.collider.bounds.max );
		
		// The drag passes from the palette button to the clone, which keeps the same mouse offset
		// and so stays under the pointer where the original was grabbed.
		tButton buttonSourceButton = buttonSource.GetComponent< tButton >();
		tButton targetButton = cobj.GetComponent< tButton >();
		tButtonManager.Get().m_mouseOnObj = targetButton;
		targetButton.m_mouseOffset = buttonSourceButton.m_mouseOffset;
		buttonSourceButton.SetDragging( false );
		targetButton.SetDragging( true );
	}
	
	public override string CreateSaveBuffer()
	{
		return tDirectGameManager.Get().CreateSaveBuffer();
	}
}
