// Chemical Reaction: the control with its cameras and palette, the level's sounds, and the grid manager with its prefabs.
using UnityEngine;

public static partial class Scenes
{
	public static void Game6ChemicalReaction()
	{
		// A cell is one world unit, 80 pixels at this size: cell (x, y) is centred on screen (240 + 80x, 520 - 80y)
		Camera camera = Make.Camera("Game3DCamera", null, 0, 0, -10, 4);
		camera.cullingMask = 1 << tGameData.eLayer3D;
		Camera intro = Make.Camera("IntroCamera", null, 0.5f, 0.5f, -10, 4);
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
		manager.m_gridObjs = Make.Obj("Objs", manager.gameObject, 0, 0);
		manager.m_colours = new Color[] { Color.red, Color.green, Color.blue, Color.yellow };
		string[] colours = { "Red", "Green", "Blue", "Yellow" };
		manager.m_cellPrefab = ChemicalPiece(Make.Prefab("Cell"), tChemicalObj.eObjType.Cell, 0, null);
		manager.m_wallPrefabs = new tChemicalObj[] { ChemicalPiece(Make.Prefab("Wall"), tChemicalObj.eObjType.Wall, 0, "Wall") };
		manager.m_tilePrefabs = new tChemicalObj[colours.Length];
		for (int i = 0; i < colours.Length; i++)
		{
			manager.m_tilePrefabs[i] = ChemicalPiece(Make.Prefab(colours[i]), tChemicalObj.eObjType.Tile, i, colours[i]);
		}

		// Palette right of the grid: a wall at screen (880, 400), a red tile at (880, 240); a copy dropped snaps to the
		// nearest cell through the button manager (m_snapX -1: OnTargetReleased would move it to cell 0, 0)
		for (int i = (int)tChemicalObj.eObjType.Wall; i <= (int)tChemicalObj.eObjType.Tile; i++)
		{
			GameObject button = Make.Box("NewObjectButton", control.m_editorBits, 5, 1 - 2 * (i - 1), 1, 1);
			tChemicalObj palette = ChemicalPiece(button, (tChemicalObj.eObjType)i, 0, null);
			palette.m_ID = i;
			palette.m_bSnapToTarget = true;
			palette.m_snapX = -1;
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
		piece.m_bSnapToTarget = false;
		if (look != null)
		{
			piece.m_colourObj = Make.Box(look, obj, 0, 0, 0.8f, 0.8f);
			piece.m_colourObj.transform.localPosition = new Vector3(0, 0, 2);
			piece.m_colourObj.AddComponent<MeshRenderer>();
		}
		return piece;
	}
}
