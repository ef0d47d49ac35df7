/*
 * Models one pipe-puzzle tile. Its type fixes which of its four unrotated sides carry a tail and
 * which sides pass colour on to which others. Its rotation of 0 to 3 quarter turns maps world
 * directions onto those sides through AdjustDir. tPGGridManager writes the flowing colours into
 * the per-side colour slots, and UpdateMaterialColours then tints each tail from
 * tPGGridManager.m_colours. Rotate changes the logical rotation at once and plays a lift, spin and
 * drop animation in Update, during which IsRotating is true and the manager's colour flow skips
 * this cell.
 */
using UnityEngine;
using System;

public class tPGCell : MonoBehaviour 
{
	/// <summary>
	/// The numeric values index m_typeNames and tPGGridManager.m_cellPrefabs, so the order here
	/// must match both.
	/// </summary>
	public enum eCellType
	{
		None			= 0,

		PowerSingle		= 1,		// Single power tail
		PowerLine		= 2,
		PowerCorner		= 3,
		PowerTee		= 4,
		PowerCross		= 5,

		Line			= 6,		// Connects power lines
		Corner			= 7,		// Connects power lines
		Tee				= 8,		// Connects power lines
		CrossConnect	= 9,		// Connects power lines
		CrossBridge		= 10,		// 2 ways through
		DoubleCorner	= 11,		// 2 separate ways through

		Bulb			= 12,		// target

		Max				= 13
	}
	
	enum eState
	{
		Idle			= 0,
		Rotate
	}

	public GameObject		m_modelObj;

	public eCellType		m_type						= eCellType.None;
	
	private int				m_x;
	private int				m_y;
	private int				m_rotation;
	private float			m_fRot;
	private Vector3			m_pos;
	private float			m_animTimer;
	private float			m_colourTimer;

	// directions go N,E,S,W (0,1,2,3)
	private int[]			m_dirColours				= new int[4];
	/// <summary>
	/// For each local side, a bit mask of the local sides that colour entering there flows out of;
	/// bit n stands for direction n.
	/// </summary>
	private int[]			m_dirConnections			= new int[4];
	private int[]			m_dirMaterials				= new int[4];		// e.g. -1 means no tail, 0 means use the 1st material, 1 means 2nd material, etc.
	/// <summary>
	/// For each local side, whether the current flood from one power cell has already entered
	/// through it; the grid manager clears these before each source.
	/// </summary>
	private bool[]			m_dirTouched				= new bool[4];

	/// <summary>
	/// For a power cell, the colour it sends out on every tail; for a bulb, the colour its tail
	/// must receive exactly.
	/// </summary>
	private int				m_coreColour				= 0;
	
	private tState			m_state						= new tState();
	
	/// <summary>
	/// Holds whether the bulb was correct at the previous check, so the manager can tell which
	/// bulbs have only just become correct.
	/// </summary>
	private bool			m_bWasCorrect				= false;

	public static string[]	m_typeNames					=
	{
		"None",

		"PowerSingle",

		"PowerLine",
		"PowerCorner",
		"PowerTee",
		"PowerCross",
		
		"Line",
		"Corner",
		"Tee",
		"CrossConnect",
		"CrossBridge",
		"DoubleCorner",
		"Bulb"
	};
	
	public void WasCorrect( bool bWas )
	{
		m_bWasCorrect = bWas;
	}
	
	public bool WasCorrect()
	{
		return m_bWasCorrect;
	}
	
	public void SetXY( int x, int y )
	{
		m_x = x;
		m_y = y;
	}
	
	public int GetX()
	{
		return m_x;	
	}
	
	public int GetY()
	{
		return m_y;
	}
	
	public int GetRotation()
	{
		return m_rotation;
	}
	
	public eCellType GetCellType()
	{
		return m_type;
	}
	
	public bool IsPowerCell()
	{
		return (m_type >= eCellType.PowerSingle && m_type <= eCellType.PowerCross);
	}
	
	public bool IsRotating()
	{
		return (m_state.GetMain() == (int)eState.Rotate);
	}
	
	
	void Update ()
	{
		m_state.Update();
		
		switch( (eState)m_state.GetMain() )
		{
			case eState.Idle:
			{
				break;
			}
			
			case eState.Rotate:
			{
				Vector3 pos = m_pos;
				
				// The sub-states run in order: 0 plays the sound, 1 lifts the tile, 2 spins it, 3
				// and 4 lower it again, and 5 returns to Idle.
				switch( m_state.GetSub() )
				{
					case 0:
					{
						tSound.Get().PlayLevelSFX( tLevelSound.eSfx.WhatsAppNotify, tSound.Priority.Med );

						m_animTimer = 0f;
						m_state.IncSub();
						break;
					}
					
					case 1:
					{
						// At 15 per second the lift takes about a fifteenth of a second and moves
						// the tile up to 0.2 units along negative z from m_pos.
						m_animTimer += tGameTime.Get().Delta() * 15f;
						
						if( m_animTimer >= 1f )
						{
							m_animTimer = 1f;
							m_state.IncSub();
						}
						
						pos.z -= m_animTimer * 0.2f;
						
						transform.localPosition = pos;
						break;
					}
					
					case 2:
					{
						// m_fRot counts quarter turns at 7 per second, starting from the old
						// rotation, until its whole part, wrapped to 0 to 3, equals the target.
						// For example, going from 3 to a target of 0, m_fRot passes 4.0, (int)4 &
						// 3 is 0, and it snaps back to 0.
						m_fRot += tGameTime.Get().Delta() * 7f;
						int rot = (int)m_fRot & 3;
						if( rot == m_rotation )
						{
							m_fRot = rot;
							m_state.IncSub();
						}
						
						transform.localRotation = Quaternion.Euler( new Vector3( 0f, 0f, -m_fRot * 90f ) );
						break;
					}
					
					case 3:
					{
						m_animTimer = 0f;
						m_state.IncSub();
						break;
					}
					
					case 4:
					{
						m_animTimer += tGameTime.Get().Delta() * 15f;
						
						if( m_animTimer >= 1f )
						{
							m_animTimer = 1f;
							m_state.IncSub();
						}
						
						pos.z -= (1f - m_animTimer) * 0.2f;
						
						transform.localPosition = pos;
						
						break;
					}
					
					case 5:
					{
						m_state.SetMain( (int)eState.Idle );
						break;
					}
				}
				break;
			}
		}
		
		if( IsPowerCell() )
		{
			// The power core pulses between 0.8 and 1.2 times its colour, about 1.1 cycles per
			// second, on material slot 4.
			m_colourTimer += tGameTime.Get().Delta() * 7f;

			float fillBrightness = 1f + Mathf.Sin( m_colourTimer ) * 0.2f;
			Color targetColour = tPGGridManager.Get().m_colours[ m_coreColour ];
			targetColour.r *= fillBrightness;
			targetColour.g *= fillBrightness;
			targetColour.b *= fillBrightness;
			SetMaterialColour( 4, targetColour );
		}
	}
	
	public void SetPosition( Vector3 pos )
	{
		m_pos				= pos;	
		transform.localPosition = pos;
	}
	
	public void SetCellType( eCellType type )
	{
		m_type = type;
		
		WasCorrect( false );
		
		// set directions

		for( int i=0; i < 4; ++i )
		{
			// Every side is first cleared to no connections and no tail, so only the sides set
			// below take part.
			m_dirConnections[i]				= 0;
			m_dirMaterials[i]				= -1;
		}
		
		switch( m_type )
		{
			case eCellType.None:
			{
				break;
			}
			
			// Power types have tails only, each side on its own material index; colour leaves them
			// through the manager's ColourFromThisCell, not through connections.
			case eCellType.PowerSingle:
			{
				m_dirMaterials[ 0 ]			= 0;
				break;
			}
			
			case eCellType.PowerLine:
			{
				m_dirMaterials[ 0 ]			= 0;
				m_dirMaterials[ 2 ]			= 2;
				break;
			}
			
			case eCellType.PowerCorner:
			{
				m_dirMaterials[ 0 ]			= 0;
				m_dirMaterials[ 1 ]			= 1;
				break;
			}
			
			case eCellType.PowerTee:
			{
				m_dirMaterials[ 0 ]			= 0;
				m_dirMaterials[ 1 ]			= 1;
				m_dirMaterials[ 2 ]			= 2;
				break;
			}
			
			case eCellType.PowerCross:
			{
				m_dirMaterials[ 0 ]			= 0;
				m_dirMaterials[ 1 ]			= 1;
				m_dirMaterials[ 2 ]			= 2;
				m_dirMaterials[ 3 ]			= 3;
				break;
			}
			
			case eCellType.Line:
			{
				m_dirConnections[ 0 ]		= 1 << 2;
				m_dirConnections[ 2 ]		= 1 << 0;

				m_dirMaterials[ 0 ]			= 0;
				m_dirMaterials[ 2 ]			= 0;
				break;
			}
			
			case eCellType.Corner:
			{
				m_dirConnections[ 0 ]		= 1 << 1;
				m_dirConnections[ 1 ]		= 1 << 0;

				m_dirMaterials[ 0 ]			= 0;
				m_dirMaterials[ 1 ]			= 0;
				break;
			}

			case eCellType.Tee:
			{
				m_dirConnections[ 0 ]		= (1 << 1) | (1 << 2);
				m_dirConnections[ 1 ]		= (1 << 0) | (1 << 2);
				m_dirConnections[ 2 ]		= (1 << 0) | (1 << 1);
				
				m_dirMaterials[ 0 ]			= 0;
				m_dirMaterials[ 1 ]			= 0;
				m_dirMaterials[ 2 ]			= 0;
				break;
			}

			case eCellType.CrossConnect:
			{
				m_dirConnections[ 0 ]		= (1 << 1) | (1 << 2) | (1 << 3);
				m_dirConnections[ 1 ]		= (1 << 0) | (1 << 2) | (1 << 3);
				m_dirConnections[ 2 ]		= (1 << 0) | (1 << 1) | (1 << 3);
				m_dirConnections[ 3 ]		= (1 << 0) | (1 << 1) | (1 << 2);

				m_dirMaterials[ 0 ]			= 0;
				m_dirMaterials[ 1 ]			= 0;
				m_dirMaterials[ 2 ]			= 0;
				m_dirMaterials[ 3 ]			= 0;
				break;
			}
			
			// CrossBridge joins N with S and E with W, and DoubleCorner joins N with E and S with
			// W; each pair has its own material, so the two paths can show different colours.
			case eCellType.CrossBridge:
			{
				m_dirConnections[ 0 ]		= 1 << 2;
				m_dirConnections[ 1 ]		= 1 << 3;
				m_dirConnections[ 2 ]		= 1 << 0;
				m_dirConnections[ 3 ]		= 1 << 1;

				m_dirMaterials[ 0 ]			= 0;
				m_dirMaterials[ 1 ]			= 1;
				m_dirMaterials[ 2 ]			= 0;
				m_dirMaterials[ 3 ]			= 1;
				break;
			}
			
			case eCellType.DoubleCorner:
			{
				m_dirConnections[ 0 ]		= 1 << 1;
				m_dirConnections[ 1 ]		= 1 << 0;

				m_dirConnections[ 2 ]		= 1 << 3;
				m_dirConnections[ 3 ]		= 1 << 2;

				m_dirMaterials[ 0 ]			= 0;
				m_dirMaterials[ 1 ]			= 0;
				m_dirMaterials[ 2 ]			= 1;
				m_dirMaterials[ 3 ]			= 1;
				break;
			}
			
			// A bulb has one tail, on its local north, and no connections, so any colour that
			// reaches it stops there.
			case eCellType.Bulb:
			{
				m_dirMaterials[ 0 ]			= 0;
				break;
			}
		}
	}
	
	public void SetRotation( int rot )
	{
		m_rotation = rot;
		m_fRot = rot;
		// Sets the pose at once with no animation; m_fRot is kept equal to it so that a later spin
		// starts from here.
		transform.localRotation = Quaternion.Euler( new Vector3( 0f, 0f, -m_rotation * 90f ) );
	}
	
	public void Rotate()
	{
		int rot = m_rotation;
		
		++rot;
		// The value wraps from 3 to 0, and the new rotation already applies to direction lookups
		// while the tile still shows the old pose.
		rot &= 3;
		m_rotation = rot;
		
		m_state.SetMain( (int)eState.Rotate );
	}
	
	public void DirTouched( int dir, bool bTouched )
	{
		int adjustedDir = AdjustDir( dir );
		m_dirTouched[ adjustedDir ] = bTouched;
	}
	
	public bool DirTouched( int dir )
	{
		int adjustedDir = AdjustDir( dir );
		return m_dirTouched[ adjustedDir ];
	}
	
	public bool HasTailAtThisDir( int dir )
	{
		int adjustedDir = AdjustDir( dir );
		return !(m_dirMaterials[ adjustedDir ] == -1);
	}

	public int GetDirColour( int dir )
	{
		int adjustedDir = AdjustDir( dir );
		return m_dirColours[ adjustedDir ];		
	}
	
	private int AdjustDir( int dir )
	{
		// With rotation 1, world E (1) becomes local N (0), and world N (0) becomes -1 & 3 = 3,
		// local W.
		dir -= m_rotation;
		dir &= 3;
		return dir;	
	}
	
	public bool IsConnected( int fromDir, int toDir )
	{
		fromDir = AdjustDir( fromDir );
		toDir = AdjustDir( toDir );
		
		// For example, a Corner (local N to E) at rotation 1 joins world E and S: these map to
		// local 0 and 1, and bit 1 is set in m_dirConnections[0].
		return (m_dirConnections[ fromDir ] & (1 << toDir)) != 0;
	}
	
	public void SetDirColour( int dir, int colour )
	{
		int adjustedDir = AdjustDir( dir );
		m_dirColours[ adjustedDir ] = colour;
	}
	
	public void AddDirColour( int dir, int colour )
	{
		int adjustedDir = AdjustDir( dir );
		 // Colours are ORed, so sources that meet mix: colour 1 and colour 2 give 3, which is then
		 // looked up in m_colours.
		 m_dirColours[ adjustedDir ] |= colour;
	}
	
	public void SetCoreColour( int colour )
	{
		m_coreColour = colour;
		SetDefaultColours();
	}
	
	public int GetCoreColour()
	{
		return m_coreColour;
	}
	
	public void SetPowerCellTails()
	{
	}
	
	public void SetDefaultColours()
	{
		for( int i = 0; i < 4; ++i )
		{
			m_dirColours[ i ] = IsPowerCell() ? m_coreColour : 0;
		}
		
		SetMaterialColour( 4, tPGGridManager.Get().m_colours[ m_coreColour ] );
		UpdateMaterialColours();
	}
	
	public void UpdateMaterialColours()
	{
		for( int i=0; i < 4; ++i )
		{
			int matIndex = m_dirMaterials[ i ];
			
			if( matIndex != -1 )
			{
				// Sides without a tail are skipped; where sides share a material index, the last
				// of them in N, E, S, W order sets its colour.
				SetMaterialColour( matIndex, tPGGridManager.Get().m_colours[ m_dirColours[ i ] ]);
			}
		}
	}
	
	void SetMaterialColour( int matIndex, Color col )
	{
		// Index 0 matches materials whose lower-cased name starts with pipe1, index 4 matches
		// pipe5, and so on.
		string matName = "pipe" + (matIndex+1).ToString();
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach( Renderer renderer in renderers )
		{
			for( int j = 0; j < renderer.materials.Length; ++j )
			{
				Material mat = renderer.materials[ j ];
				if( mat.name.ToLower().StartsWith( matName ) )
				{
					mat.SetColor( "_Color", col );
				}
			}
		}
		
		SetBaseMaterialColour();
	}
	
	void SetBaseMaterialColour( )
	{
		string matName = "base1";
		// This evaluates as ((m_y & 1) + m_x) & 1, the parity of x + y, which gives a checkerboard
		// of the two base colours; for example, x 2 and y 1 give 1.
		int bitPattern = (m_y&1) + m_x&1;
		Color col = tPGGridManager.Get().m_baseColours[ bitPattern ];
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach( Renderer renderer in renderers )
		{
			for( int j = 0; j < renderer.materials.Length; ++j )
			{
				Material mat = renderer.materials[ j ];
				if( mat.name.ToLower().StartsWith( matName ) )
				{
					mat.SetColor( "_Color", col );
				}
			}
		}
	}
	
	public bool IsCorrectColour()
	{
		if( m_type == eCellType.Bulb )
		{
			// Local side 0 is the bulb's only tail, and its colour must equal the core exactly, so
			// a mix of 3 does not satisfy a bulb of colour 1.
			return (m_dirColours[0] == m_coreColour);
		}
		return false;
	}
	
	
	//
	// STATIC
	//
	
	// return string version of the cell type
	public static string GetCellTypeString( eCellType cellType )
	{
		// Valid for None through Bulb; the table has no entry for Max.
		return m_typeNames[ (int) cellType ];
	}
	
	// return cell type enum, given a string
	public static eCellType GetCellTypeFromString( string typeString )
	{
		for( int i = 0; i < m_typeNames.Length; ++i )
		{
			// Matching is exact and case-sensitive, and an unknown name gives None.
			if( typeString == m_typeNames[ i ] )
			{
				return (eCellType)i;
			}
		}
		return eCellType.None;
	}
}
