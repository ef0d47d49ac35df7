/*
 * Runs the PipeFitter game on top of tGameControl. Levels are set up and restarted, and saves are
 * made, through the tPGGridManager singleton. In the editor, palette cells are cloned in the
 * colour chosen with m_colourButton.
 */
using UnityEngine;

public class tPGControl : tGameControl 
{
	public tButton 		m_colourButton;
	
	int					m_colourNumber;

	
	void OnNewObjectButtonPressed( tButton button )
	{
		AddNewObject( button );
	}
	
	void Start()
	{
		m_gameType = tGameData.eGameType.PipeFitter;

		if( tGlobals.Get() != null )
		{
			m_levelNum = tGlobals.Get().m_levelNum;
		}

		// Colour 0 is skipped because it is the colour that non-power cells reset to.
		m_colourNumber = 1;
		SetColourButton();
	}
	
	public override void SetUpLevel()
	{
		tPGGridManager.Get().SetupLevel( m_levelData );
		tPGGridManager.Get().Play();
	}

	public override void RestartLevel()
	{
		tPGGridManager.Get().SetupLevel( m_levelData );
		tPGGridManager.Get().Play();
	}
	
	void AddNewObject( tButton button )
	{
		tPGGridManager pgmgr = tPGGridManager.Get();
		
		tPGCell buttonSource = button.GetComponent<tPGCell>();
		
		tPGCell pgobj = (tPGCell)tPGCell.Instantiate( buttonSource );
		pgobj.transform.position		= buttonSource.transform.position;
		pgobj.transform.parent			= pgmgr.transform;
		// Setting the type again resets the clone's side tables, and the clone then takes the
		// selected colour.
		pgobj.SetCellType( pgobj.GetCellType() );
		pgobj.SetCoreColour( m_colourNumber );
		pgobj.name = "Cell";
		
		tButton buttonSourceButton = buttonSource.GetComponent< tButton >();
		tButton targetButton = pgobj.GetComponent< tButton >();
		tButtonManager.Get().m_mouseOnObj = targetButton;
		targetButton.m_mouseOffset = buttonSourceButton.m_mouseOffset;
		buttonSourceButton.SetDragging( false );
		targetButton.SetDragging( true );
	}
	
	void OnColourButtonClicked( tButton button )
	{
		int numColours = tPGGridManager.Get().m_colours.Length;
		m_colourNumber ++;
		// Cycles through colours 1 to the last index; with five colours, 4 wraps back to 1.
		if( m_colourNumber >= numColours )
		{
			m_colourNumber = 1;
		}
		
		SetColourButton();
	}
	
	void SetColourButton()
	{	
		m_colourButton.renderer.material.color = tPGGridManager.Get().m_colours[ m_colourNumber ];
	}
	
	public override string CreateSaveBuffer()
	{
		return tPGGridManager.Get().CreateSaveBuffer();
	}
}
