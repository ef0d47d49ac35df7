// Lock Out: the control with its cameras, help and palette, the level's sounds, and the manager with its grid and prefabs.
using UnityEngine;

public static partial class Scenes
{
	// A cell is a world unit, 80 pixels at this camera size: the 5 x 5 grid spans 280..680 x 120..520 on screen
	public static void Game2LockOut()
	{
		tLOControl control = Make.Obj("LOControl", null, 0, 0).AddComponent<tLOControl>();
		control.m_game3DCamera = Make.Camera("Game3DCamera", control.gameObject, 0, 0, -10, 4);
		// 1 << 9 is 512, so this camera draws only the 3D layer, where the control and the prefabs
		// are put at the end.
		control.m_game3DCamera.cullingMask = 1 << tGameData.eLayer3D;
		control.m_introCamera = Make.Camera("IntroCamera", control.gameObject, 1, -0.8f, -12, 4);
		control.m_introCamera.transform.localRotation = Quaternion.Euler(-4, 5, 0);
		// Starts disabled so only the game camera draws the 3D view at first.
		control.m_introCamera.enabled = false;
		control.m_parallaxMode = tMapScreen.eParallaxMode.RotateCamera;
		control.m_focalDistance = 10;

		control.m_editorBits = Make.Obj("EditorBits", control.gameObject, 0, 0);
		// Each button's y falls 1.5 per enum value from 3, so the enum's numbering of Wall to
		// Socket sets where the buttons stand. m_ID keeps that value.
		for (int i = (int)tLOObj.eObjType.Wall; i <= (int)tLOObj.eObjType.Socket; i++)
		{
			tLOObj button = LOPiece(Make.Box("NewObjectButton", control.m_editorBits, 4.5f, 3 - 1.5f * i, 1, 1), (tLOObj.eObjType)i);
			button.m_ID = i;
		}
		control.m_colourButton = LOPiece(Make.Box("ColourButton", control.m_editorBits, -4.5f, 0, 1, 1), tLOObj.eObjType.Plug);

		tLevelSound sound = Make.Obj("LevelSound", null, 0, 0).AddComponent<tLevelSound>();
		sound.m_musicClips = Make.Clips("ThemeTune", "FinalComic");
		sound.m_sfxClips = Make.Clips("LOMove", "LOLocked", "LOWrongMatch");

		tLOGameManager manager = Make.Obj("LOGameManager", control.gameObject, 0, 0).AddComponent<tLOGameManager>();
		manager.m_gridWidth = 5;
		manager.m_gridHeight = 5;
		manager.m_gridCells = Make.Obj("Cells", manager.gameObject, 0, 0);
		manager.m_gridObjs = Make.Obj("Objs", manager.gameObject, 0, 0);
		Make.Box("Grid", manager.gameObject, 0, 0, 5, 5).transform.localPosition = new Vector3(0, 0, -3);		// before the pieces, even those the editor lifts
		manager.m_colours = new Color[] { Color.red, Color.green, Color.blue, Color.yellow, Color.cyan, Color.magenta, Color.grey };
		// Indexed by enum value, one prefab per type below Max.
		manager.m_objPrefabs = new tLOObj[(int)tLOObj.eObjType.Max];
		for (int i = 0; i < manager.m_objPrefabs.Length; i++)
		{
			// A piece's box sits on a child named for it, so look tells them apart (the floor has none, and the
			// manager saves it as nothing); its snap distance and drag camera are set, as the
			// piece has no box of its own for the button manager to meet (an editor drag would go by the 2D camera)
			tLOObj.eObjType type = (tLOObj.eObjType)i;
			GameObject prefab = Make.Prefab(type.ToString());
			if (type != tLOObj.eObjType.Floor && type != tLOObj.eObjType.Cell)
			{
				Make.Box(type.ToString(), prefab, 0, 0, 1, 1);
			}
			manager.m_objPrefabs[i] = LOPiece(prefab, type);
			manager.m_objPrefabs[i].m_snapDistance = 0.5f;
			manager.m_objPrefabs[i].m_camera = control.m_game3DCamera;
		}
		// The cell's collider is on the prefab itself, not on a named child.
		manager.m_objPrefabs[(int)tLOObj.eObjType.Cell].gameObject.AddComponent<BoxCollider>();
		manager.m_objPrefabs[(int)tLOObj.eObjType.Floor].m_bCanReceive = true;

		Make.Layer(control.gameObject, tGameData.eLayer3D);
		// The prefabs are not under the control, so the layer call above misses them; this layers
		// the object the first prefab hangs under.
		Make.Layer(manager.m_objPrefabs[0].transform.parent.gameObject, tGameData.eLayer3D);
		Make.Help(control, "lock_help_1");
	}

	static tLOObj LOPiece(GameObject obj, tLOObj.eObjType type)
	{
		tLOObj piece = obj.AddComponent<tLOObj>();
		piece.m_objType = type;
		piece.m_animObj = obj.AddComponent<Animation>();
		piece.m_materialObj = new Renderer[] { obj.AddComponent<MeshRenderer>() };
		return piece;
	}
}
