/*
 * Runs the pipe puzzle grid. SetupLevel parses comma-separated level text into a row-major array
 * of tPGCell, CreateObj builds and places each cell, and MixColours floods each power cell's
 * colour along connected pipes. A state machine gates input: Play leads through StartPlay to
 * Playing, and a click rotates a cell and waits in Rotating until every animation ends. After
 * that, colours are mixed again and CheckForComplete counts the bulbs that are lit in their own
 * colour, which also sets the water plane's height.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class tPGLevelDef : MonoBehaviour
{
	public int						m_width		= 5;
	public int						m_height	= 5;
	public tCell[]					m_cells;
	
	[Serializable]
	public class tCell
	{
		public tPGCell.eCellType	m_type;
		public int					m_colour;
	}
	
	public tCell GetCell( int x, int y )
	{
		// Cells are stored row by row, at index y * m_width + x.
		return m_cells[ (y * m_width) + x ];
	}
}


public class tPGGridManager : MonoBehaviour 
{
	enum eState
	{
		Idle			= 0,
		StartPlay,
		Playing,
		Rotating,
		Debounce,
		Complete
	}

	
	public enum eMaterials
	{
		PowerCore		= 0,
		PowerTail,
		Line,
		Corner,
		Tee,
		Cross,
		BulbInner,
		BulbOuter
	}

	
	/// <summary>
	/// Set in Awake, so Get returns the last instance to wake.
	/// </summary>
	static tPGGridManager	s_instance				= null;

	
	public tPGCell[] 		m_cellPrefabs;
	public Color[]			m_colours;
	public Color[]			m_baseColours;
	public Material[]		m_cellTypeMaterials;
	
	public tPGCell[]		m_grid;

	private int				m_numBulbsTotal;
	private int				m_numBulbsCorrect;

	private int				m_gridWidth;
	private int				m_gridHeight;
	private int				m_gridSize;
	private float			m_cellSize				= 0.393f;
	private float			m_cellScale				= 1f;
	
	public GameObject		m_waterObj;
	private tTween			m_waterLevel			= new tTween();
	private float			m_waterMax				= 0.95f;
	private float			m_waterMin				= -1f;
	private float			m_waterBob1				= 0f;
	private float			m_waterBob2				= 0f;
	
	// directions go N,E,S,W (0,1,2,3)
	private int[]			m_dirDeltas				= { 0, -1,		1, 0,		0, 1,		-1, 0 };
	
	private tState			m_state					= new tState();

	public void Play()
	{
		m_state.SetMain( (int)eState.StartPlay );
	}
	
	public bool InputAllowed()
	{
		// Input is only allowed in Playing, which blocks clicks during setup, while a rotation
		// runs and after completion.
		return (m_state.GetMain() == (int)eState.Playing && !tGlobals.Get().GamePaused());
	}
	
	public static tPGGridManager Get()
	{
		return s_instance;
	}
	
	void Awake()
	{
		s_instance				= this;	
	}
	
	void Update()
	{
		m_state.Update();
		
		switch( (eState)m_state.GetMain() )
		{
			case eState.Idle:
			{
				break;
			}
			
			
			case eState.StartPlay:
			{
				switch( m_state.GetSub() )
				{
					case 0:
					{
						if( m_state.GetTime() > 0f )
						{
							StartPlay();
							m_state.SetMain( (int)eState.Playing );
						}
						break;
					}
				}
				break;
			}
			
			case eState.Playing:
			{
				UpdateEditorLogic();
				break;
			}
			
			case eState.Rotating:
			{
				bool bAllFinished = true;
				for( int i = 0; i < m_gridSize; ++i )
				{
					if( m_grid[ i ].IsRotating() )
					{
						bAllFinished = false;
					}
				}
				
				if( bAllFinished )
				{
					MixColours();
					// Playing is set before CheckForComplete so that a Complete state set there is
					// not overwritten.
					m_state.SetMain( (int)eState.Playing );

					CheckForComplete();
				}
				break;
			}
			
			case eState.Complete:
			{
				break;
			}
		}
		
		UpdateWater();
	}
	
	void UpdateWater()
	{
		if( m_waterObj != null )
		{
			if( m_numBulbsTotal > 0 )
			{
				// The water falls as bulbs light. With 2 of 4 correct the target is 0.5 and y is
				// 0.5 * 1.95 - 1 = -0.025; all correct sinks it to -1, and none correct leaves it
				// at 0.95.
				float targetLevel		= (float)m_numBulbsCorrect / (float)m_numBulbsTotal;
				targetLevel				= 1f - targetLevel;
				
				m_waterLevel.SetTarget( targetLevel, false );
				m_waterLevel.Update();
				
				float tweenValue		= m_waterMax - m_waterMin;
				tweenValue				*= m_waterLevel.GetCurrentValue();
				tweenValue				+= m_waterMin;
				
				Vector3 pos	= m_waterObj.transform.localPosition;
				
				pos.y		= tweenValue;

				m_waterObj.transform.localPosition		= pos;
			}


			// The angles advance 60 and 100 degrees per second and tilt the plane by up to one
			// degree about x and z around its 270 degree base.
			m_waterBob1				+= tGameTime.Get().Delta() * 60f;
			m_waterBob2				+= tGameTime.Get().Delta() * 100f;

			float rotX				= 0f + (Mathf.Sin( Mathf.Deg2Rad * m_waterBob1 ));
			float rotZ				= 0f + (Mathf.Sin( Mathf.Deg2Rad * m_waterBob2 ));
			float rotY				= 0f;
			Vector3 rot				= new Vector3( 270f + rotX, 0f + rotY, 0f + rotZ );
			m_waterObj.transform.localRotation			= Quaternion.Euler( rot );
		}
	}
	
	public void SetupLevel( string levelData )
	{
		for( int i = 0; i < m_grid.Length; ++i )
		{
			// Every cell of the previous grid is destroyed first, so m_grid must hold no null
			// entries at this point.
			UnityEngine.Object.DestroyObject( m_grid[ i ].gameObject );
		}
		
		m_numBulbsTotal = 0;
		m_numBulbsCorrect = 0;
		
		if( levelData != null )
		{
			// Carriage returns are removed so that lines split on line feeds alone, which also
			// reads the CRLF endings that CreateSaveBuffer writes.
			string buff = levelData.Replace( "\r", string.Empty );
			string[] lines = buff.Split( '\n' );
			
			// find grid size
			for( int i = 0; i < lines.Length; ++i )
			{
				string[] tokens = lines[ i ].Split( ',' );
				if( tokens[ 0 ] == "GridSize" )
				{
					m_gridWidth = System.Convert.ToInt32( tokens[ 1 ] );
					m_gridHeight = System.Convert.ToInt32( tokens[ 2 ] );
					break;
				}
			}
			
			m_gridSize			= m_gridWidth * m_gridHeight;
			m_grid				= new tPGCell[ m_gridSize ];
			
			// Cells are scaled so the grid spans the width of five unscaled cells; a grid 10 wide
			// uses scale 0.5.
			m_cellScale			= 5f / m_gridWidth;
			
			for( int i = 0; i < lines.Length; ++i )
			{
				string[] tokens = lines[ i ].Split( ',' );
				if( tokens[ 0 ] == "Obj" )
				{
					// Each Obj line holds the type, rotation, colour, x and y, in that order.
					tPGCell.eCellType objType = tPGCell.GetCellTypeFromString( tokens[ 1 ] );
					int rot = System.Convert.ToInt32( tokens[ 2 ] );
					int colour = System.Convert.ToInt32( tokens[ 3 ] );
					int gx = System.Convert.ToInt32( tokens[ 4 ] );
					int gy = System.Convert.ToInt32( tokens[ 5 ] );
					
					CreateObj( objType, gx, gy, rot, colour );
					
					if( objType == tPGCell.eCellType.Bulb )
					{
						++m_numBulbsTotal;
					}
				}
			}
			
			// fill in gaps with dummy corners
			for( int y = 0; y < m_gridHeight; ++y )
			{
				// Each slot still empty gets an uncoloured Corner, so the later loops over m_grid
				// meet no null cells.
				for( int x = 0; x < m_gridWidth; ++x )
				{
					if( GetGridCell( x, y ) == null )
					{
						CreateObj( tPGCell.eCellType.Corner, x, y, 0, 0 );
					}				
				}
			}
			
			MixColours();
		}
		
		CheckForComplete();
		m_waterLevel.Init( 1f, 1f, -1f );
	}
	
	void CreateObj( tPGCell.eCellType objType, int gx, int gy, int rot, int colour )
	{
		// m_cellPrefabs is indexed by eCellType, so its order must follow the enum.
		tPGCell newCell = (tPGCell) tPGCell.Instantiate( m_cellPrefabs[ (int)objType ] );
		newCell.name				= "Cell";
		
		float cellSize				= m_cellSize * m_cellScale;
		// Centres the grid on the manager, with rows running downward. With width 5, scale 1 and
		// size 0.393, xOff is -0.786, so x runs from -0.786 to 0.786.
		float xOff					= -( ( (m_gridWidth-1) * cellSize ) * 0.5f );
		float yOff					= ( ( (m_gridHeight-1) * cellSize ) * 0.5f );
		
		Vector3 pos					= new Vector3( xOff + ( gx * cellSize ), yOff - ( gy * cellSize ), 0f );
		
		newCell.transform.parent				= transform;
		newCell.transform.localScale			= new Vector3( m_cellScale, m_cellScale, m_cellScale );
		newCell.SetPosition( pos );
		newCell.SetCellType( objType );
		newCell.SetCoreColour( colour );
		// In play the saved rotation is ignored and each cell starts at a random quarter turn from
		// 0 to 3; only the editor keeps the saved rotation and lets cells receive drops.
		newCell.SetRotation( UnityEngine.Random.Range( 0, 4 ) );
		newCell.SetXY( gx, gy );
		
		if( tGameControl.Get().m_bEditing )
		{
			newCell.SetRotation( rot );	
			tButton button = newCell.GetComponent< tButton >();
			button.m_bCanReceive = true;
		}
		
		SetGridCell( gx, gy, newCell );
	}
	
	void UpdateEditorLogic()
	{
		if( tButtonManager.Get().m_droppedObject != null )
		{
			tButton droppedButton = tButtonManager.Get().m_droppedObject;
			tPGCell cell = droppedButton.GetComponent<tPGCell>();
			
			if( tGameControl.Get().m_bEditing &&
			    cell != null )
			{
				// A cell dropped on another cell takes over its grid slot and stops being
				// draggable, and the replaced cell is destroyed; a cell dropped on nothing is
				// destroyed.
				tButton target = droppedButton.m_onTarget;
				if( target != null )
				{
					// in slot - attach to new grid pos
					tPGCell other = target.GetComponent<tPGCell>();
					
					droppedButton.transform.parent 				= target.transform.parent;
					cell.SetPosition( other.transform.localPosition );
					cell.transform.localScale					= new Vector3( m_cellScale, m_cellScale, m_cellScale );
					
					int x=other.GetX();
					int y=other.GetY();
					cell.SetXY( x, y );
					SetGridCell( x, y, cell );
					
					// once positioned stop dragging
					droppedButton.m_bCanDrag					= false;
					droppedButton.m_bCanReceive					= true;
					
					// Deactivating first hides the object at once, because Destroy only takes
					// effect at the end of the frame.
					other.gameObject.active						= false;
					tPGCell.Destroy( other.gameObject );
				}
				else
				{
					cell.gameObject.active						= false;
					tPGCell.Destroy( cell.gameObject );
				}
			}
			
			tButtonManager.Get().m_droppedObject				= null;
			tButtonManager.Get().Initialise();
		}
	}
	
	void OnCellClicked( tButton button )
	{
		if( InputAllowed() )
		{
			tPGCell pgCell = button.GetComponent<tPGCell>();
			pgCell.Rotate();
		
			// Mixing at once sends colour around the spinning cell, which the flood skips; Update
			// mixes again once every rotation has ended.
			MixColours();
			m_state.SetMain( (int)eState.Rotating );
		}
	}
	
	void StartPlay()
	{
		tButtonManager.Get().Initialise();
		tGameControl.Get().SetTimerRunning( true );
		tSound.Get().PlayLevelMusic( tLevelSound.eMusic.ThemeTune );		
	}
	


	void SetGridCell( int x, int y, tPGCell cell )
	{
		m_grid[ (y * m_gridWidth) + x ] = cell;
	}
	
	tPGCell GetGridCell( int x, int y )
	{
		return m_grid[ (y * m_gridWidth) + x ];
	}
	
	public void MixColours()
	{
		// clear all cells
		List<tPGCell> powerCells		= new List< tPGCell >();
		for( int i = 0; i < m_gridSize; ++i )
		{
			tPGCell cell				= m_grid[ i ];
			cell.SetDefaultColours();
			
			if( cell.IsPowerCell() )
			{
				powerCells.Add( cell );
			}
		}
		
		// Touched flags are cleared before each source, so every power cell can flow through pipes
		// that another source has already reached and OR its colour in.
		for( int j = 0; j < powerCells.Count; ++j )
		{
			// clear the cells for touched directions
			for( int i = 0; i < m_gridSize; ++i )
			{
				for( int d = 0; d < 4; ++d )
				{
					m_grid[ i ].DirTouched( d, false );
				}
			}
			ColourFromThisCell( powerCells[ j ] );
		}
	}
	
	void ColourFromThisCell( tPGCell rootCell )
	{
		if( rootCell.IsRotating() )
		{
			return;	
		}
		
		int x		= rootCell.GetX();
		int y		= rootCell.GetY();
		
		for( int i = 0; i < 4; ++i )
		{
			rootCell.DirTouched( i, true );
			
			if( rootCell.HasTailAtThisDir( i ) )
			{
				int dirColour = rootCell.GetDirColour( i );
				// m_dirDeltas holds x,y pairs for N, E, S and W, and north is y - 1 because row 0
				// is at the top.
				int targetX			= x + m_dirDeltas[ i * 2 ];
				int targetY			= y + m_dirDeltas[ (i*2) + 1 ];
				if( targetX >= 0 && targetX < m_gridWidth &&
				    targetY >= 0 && targetY < m_gridHeight )
				{
					// XOR with 2 gives the opposite side (0 and 2, 1 and 3), which is the side the
					// neighbour is entered from.
					int fromDir		= i ^ 2;
					
					SendColourToCell( targetX, targetY, fromDir, dirColour );
				}
			}
		}
	}
	
	void SendColourToCell( int cellX, int cellY, int fromDir, int colour )
	{
		tPGCell cell				= GetGridCell( cellX, cellY );
		if( cell.IsRotating() )
		{
			return;	
		}
		
		// Each side is entered at most once per source, which ends the recursion on loops of pipe.
		if( !cell.DirTouched( fromDir ) )
		{
			cell.DirTouched( fromDir, true );
			
			cell.AddDirColour( fromDir, colour );

			for( int i = 0; i < 4; ++i )
			{
				if( i != fromDir )
				{
					// Colour only goes on through sides linked to the side it entered, so it stops
					// at bulbs and power cells, which have no links.
					if( cell.IsConnected( fromDir, i ) )
					{
						cell.AddDirColour( i, colour );
						int x			= cellX + m_dirDeltas[ i * 2 ];
						int y			= cellY + m_dirDeltas[ (i*2) + 1 ];
						if( x >= 0 && x < m_gridWidth &&
				    		y >= 0 && y < m_gridHeight )
						{
							int newFromDir	= i ^ 2;
							SendColourToCell( x, y, newFromDir, colour );
						}
					}
				}
			}
			
			// update the cell materials
			cell.UpdateMaterialColours();
		}
	}
	
	void CheckForComplete()
	{
		// Completion is only checked outside editing, and a level with no bulbs counts as complete
		// as soon as this runs.
		if( !tGameControl.Get().m_bEditing )
		{
			bool bCompleted		= false;
			m_numBulbsCorrect	= 0;
			for( int i = 0; i < m_gridSize; ++i )
			{
				if( m_grid[ i ].GetCellType() == tPGCell.eCellType.Bulb )
				{
					bool bIsNowCorrect = m_grid[ i ].IsCorrectColour();
					if( bIsNowCorrect )
					{
						if( !m_grid[ i ].WasCorrect() )
						{
							bCompleted			= true;	
						}
						
						++m_numBulbsCorrect;
					}
					
					m_grid[ i ].WasCorrect( bIsNowCorrect );
					
				}
			}
			
			if( bCompleted )
			{
				// The chime only plays when some bulb has become correct since the last check, and
				// its pitch follows progress: 2 of 4 correct gives 0.75 + 0.25 = 1.0.
				float pitch						= 0.75f + (((float)m_numBulbsCorrect / (float)m_numBulbsTotal) * 0.5f );
				tSound.Get().PlayLevelSFX( tLevelSound.eSfx.WhatsAppNext, tSound.Priority.Med, pitch );
			}
			
			if( m_numBulbsCorrect >= m_numBulbsTotal )
			{
				m_state.SetMain( (int)eState.Complete );
				tGameControl.Get().Completed();					
			}
		}
	}
	
	public string CreateSaveBuffer()
	{
		string output = string.Empty;

		// Lines end in CRLF, and every cell, gap-filling corners included, is written in the field
		// order that SetupLevel reads.
		output += "GridSize," + m_gridWidth + "," + m_gridHeight + "\r\n";
		
		// Cell		
		for( int i = 0; i < m_gridSize; ++i ) 
		{
			tPGCell cell				= m_grid[ i ];
			
			string cellType				= tPGCell.GetCellTypeString( cell.GetCellType() );
			
			output += "Obj," + cellType + ",";
			output += cell.GetRotation() + "," + cell.GetCoreColour() + ",";
			output += cell.GetX() + "," + cell.GetY() + "\r\n";
		}
		
		return output;
	}
	
}
