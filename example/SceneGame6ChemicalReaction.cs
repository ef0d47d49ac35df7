// Chemical Reaction: the control with its cameras and palette, the level's sounds, and the grid manager with its prefabs.
using UnityEngine;

public static partial class Scenes
{
	public static void Game6ChemicalReaction()
	{
		// A cell is one world unit, 80 pixels at this size: cell (x, y) is centred on screen (240 + 80x, 520 - 80y).
		// The cameras stand 25 back, so a piece the editor places, 20 nearer than its cell, is still before them
		Camera camera = Make.Camera("Game3DCamera", null, 0, 0, -25, 4);
		camera.cullingMask = 1 << tGameData.eLayer3D;
		Camera intro = Make.Camera("IntroCamera", null, 0.5f, 0.5f, -25, 4);
		intro.enabled = false;

		tChemicalControl control = Make.Obj("ChemicalControl", null, 0, 0).AddComponent<tChemicalControl>();
		control.m_game3DCamera = camera;
		control.m_introCamera = intro;
		control.m_parallaxMode = tMapScreen.eParallaxMode.MoveCamera;
		control.m_editorBits = Make.Obj("EditorBits", control.gameObject, 0, 0);

		tLevelSound sound = Make.Obj("LevelSound", null, 0, 0).AddComponent<tLevelSound>();
		sound.m_musicClips = Make.Clips("ThemeTune", "FinalComic");
		sound.m_sfxClips = Make.Clips("WhatsAppNotify", "WhatsAppNext");

		tChemicalGameManager manager = Make.Obj("ChemicalGameManager", null, 0, 0).AddComponent<tChemicalGameManager>();
		manager.m_gridWidth = 7;
		manager.m_gridHeight = 6;
		manager.m_gridCells = Make.Box("Grid", manager.gameObject, 0, 0, 7, 6);
		manager.m_gridCells.GetComponent<BoxCollider>().center = new Vector3(0, 0, -15);		// within CalcMousePos's 15-unit ray, behind a placed piece
		manager.m_gridObjs = Make.Obj("Objs", manager.gameObject, 0, 0, tGlobals.Get().m_bEditing ? -20 : 0);	// the editor's pieces, loaded or moved, stand 20 nearer than their cells
		manager.m_colours = new Color[] { Color.red, Color.green, Color.blue, Color.yellow };
		string[] colours = { "Red", "Green", "Blue", "Yellow" };
		manager.m_cellPrefab = ChemicalPiece(Make.Prefab("Cell"), tChemicalObj.eObjType.Cell, 0, null);
		manager.m_wallPrefabs = new tChemicalObj[] { ChemicalPiece(Make.Prefab("Wall"), tChemicalObj.eObjType.Wall, 0, "Wall") };
		manager.m_tilePrefabs = new tChemicalObj[colours.Length];
		for (int i = 0; i < colours.Length; i++)
		{
			manager.m_tilePrefabs[i] = ChemicalPiece(Make.Prefab(colours[i]), tChemicalObj.eObjType.Tile, i, colours[i]);
			manager.m_tilePrefabs[i].m_camera = camera;		// in play the manager, not the button manager, presses a tile, which drags by this camera
		}

		// Palette right of the grid: a wall at screen (880, 480), then a tile of each colour down to (880, 160)
		for (int i = 0; i <= colours.Length; i++)
		{
			tChemicalObj.eObjType type = i == 0 ? tChemicalObj.eObjType.Wall : tChemicalObj.eObjType.Tile;
			GameObject button = Make.Box("NewObjectButton", control.m_editorBits, 5, 2 - i, 1, 1);
			tChemicalObj palette = ChemicalPiece(button, type, Mathf.Max(i - 1, 0), null);
			palette.m_ID = (int)type;
			palette.m_colourObj = button;
			button.AddComponent<MeshRenderer>();
		}

		Make.Layer(control.gameObject, tGameData.eLayer3D);
		Make.Layer(manager.gameObject, tGameData.eLayer3D);
		Make.Layer(manager.m_cellPrefab.transform.parent.gameObject, tGameData.eLayer3D);
		Make.Help(control, "chemical_help_1");
	}

	// A piece snaps itself to its cell; what a player sees of it is a box named for it, behind the grid's box that CalcMousePos must meet
	static tChemicalObj ChemicalPiece(GameObject obj, tChemicalObj.eObjType type, int subType, string look)
	{
		tChemicalObj piece = obj.AddComponent<tChemicalObj>();
		piece.m_objType = type;
		piece.m_subType = subType;
		// The editor keeps a dropped piece where the button manager snaps it, on the nearest cell (m_snapX -1:
		// OnTargetReleased would move it to cell 0, 0)
		piece.m_bSnapToTarget = tGlobals.Get().m_bEditing;
		piece.m_snapDistance = 0.5f;
		piece.m_snapX = -1;
		if (look != null)
		{
			if (tGlobals.Get().m_bEditing)
			{
				obj.AddComponent<BoxCollider>();		// the button manager presses an editor's piece, wall or tile, before the grid's box
			}
			piece.m_colourObj = Make.Box(look, obj, 0, 0, 0.8f, 0.8f);
			piece.m_colourObj.transform.localPosition = new Vector3(0, 0, 2);
			piece.m_colourObj.AddComponent<MeshRenderer>();
		}
		return piece;
	}
}
