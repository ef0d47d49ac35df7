// Down To The Wire: the wire control with its cameras and palette, the level's sounds, and the grid manager with its prefabs.
using UnityEngine;

public static partial class Scenes
{
	public static void Game3DownToTheWire()
	{
		// A level's grid is 1.965 world units wide (width x 0.393 x 5 / width): 500 pixels round the screen's centre at this size
		Camera camera = Make.Camera("Game3DCamera", null, 0, 0, -10, 1.2576f);
		camera.cullingMask = 1 << tGameData.eLayer3D;
		Camera intro = Make.Camera("IntroCamera", null, 0.4f, 0.3f, -10, 1.2576f);
		intro.enabled = false;

		tWireControl control = Make.Obj("WireControl", null, 0, 0).AddComponent<tWireControl>();
		control.m_game3DCamera = camera;
		control.m_introCamera = intro;
		control.m_parallaxMode = tMapScreen.eParallaxMode.MoveCamera;
		control.m_editorBits = Make.Obj("EditorBits", control.gameObject, 0, 0);
		GameObject button = Make.Box("NewObjectButton", control.m_editorBits, 1.45f, 0, 0.3f, 0.3f);
		button.transform.localPosition = new Vector3(1.45f, 0, -1);		// a terminal placed from it stays before the grid's box, to be grabbed again
		// The one palette piece, a terminal of the first colour, as SetUpLevel colours it
		tWireObj palette = WirePiece(button.AddComponent<tWireObj>(), button);
		palette.m_ID = (int)tWireObj.eObjType.Terminal;
		palette.m_bCanDrag = true;
		palette.m_snapDistance = 0.19f;
		control.m_editorButtons = new tWireObj[] { palette };

		tLevelSound sound = Make.Obj("LevelSound", null, 0, 0).AddComponent<tLevelSound>();
		sound.m_musicClips = Make.Clips("ThemeTune");
		sound.m_sfxClips = Make.Clips("WhatsAppNotify", "WhatsAppNext", "WhatsAppClose");

		tWireGridManager grid = Make.Obj("WireGridManager", null, 0, 0).AddComponent<tWireGridManager>();
		grid.m_cellsLayer = Make.Obj("Cells", grid.gameObject, 0, 0);
		grid.m_objsLayer = Make.Obj("Objs", grid.gameObject, 0, 0);
		// CalcMousePos reads where the 3D camera's ray meets this box; it is square, as the levels are
		Make.Box("Grid", grid.gameObject, 0, 0, 1.965f, 1.965f);
		grid.m_objPrefabs = new tWireObj[(int)tWireObj.eObjType.Max];
		for (int i = 0; i < grid.m_objPrefabs.Length; i++)
		{
			// What a player sees of a piece: a box named for it, behind the grid's box that CalcMousePos must meet; the floor is the grid
			string type = ((tWireObj.eObjType)i).ToString();
			GameObject prefab = Make.Prefab(type);
			GameObject look = Make.Obj(type, prefab, 0, 0, 2);
			if (i != (int)tWireObj.eObjType.Floor)
			{
				look.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 1);
			}
			grid.m_objPrefabs[i] = WirePiece(prefab.AddComponent<tWireObj>(), look);
			Make.Layer(prefab, tGameData.eLayer3D);
		}
		grid.m_objPrefabs[(int)tWireObj.eObjType.Floor].m_bCanReceive = true;
		Make.Layer(control.gameObject, tGameData.eLayer3D);
		Make.Layer(grid.gameObject, tGameData.eLayer3D);
		Make.Help(control, "wire_help_1");
	}

	static tWireObj WirePiece(tWireObj piece, GameObject look)
	{
		piece.m_animObj = look.AddComponent<Animation>();
		piece.m_materialObj = new Renderer[] { look.AddComponent<MeshRenderer>() };
		return piece;
	}
}
