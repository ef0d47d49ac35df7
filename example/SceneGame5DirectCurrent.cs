// Direct Current: the control with its cameras and palette, the level's sounds, and the manager with its grid, inventory and prefabs.
using UnityEngine;

public static partial class Scenes
{
	public static void Game5DirectCurrent()
	{
		// 100 pixels a world unit: the 6 x 4 grid at the origin spans pixels 80..680 x 120..520, the inventory sits at x 780
		Camera camera = Make.Camera("Game3DCamera", null, 1, 0, -10, 3.2f);
		camera.cullingMask = 1 << tGameData.eLayer3D;
		Camera intro = Make.Camera("IntroCamera", null, 1.6f, 0.4f, -10, 3.2f);
		intro.enabled = false;

		tDirectControl control = Make.Obj("DirectControl", null, 0, 0).AddComponent<tDirectControl>();
		control.m_game3DCamera = camera;
		control.m_introCamera = intro;
		control.m_parallaxMode = tMapScreen.eParallaxMode.MoveCamera;
		control.m_cameraMinX = control.m_cameraMaxX = 1;
		control.m_editorBits = Make.Obj("EditorBits", control.gameObject, 0, 0);
		// The palette: Power at 780,220 and Comp1 at 780,140 (a beam is drawn between power objects, never placed)
		for (int i = 0; i < (int)tDirectObj.eObjType.Beam; i++)
		{
			tDirectObj button = DirectPiece(Make.Box("NewObjectButton", control.m_editorBits, 4, -1 - 0.8f * i, 0.4f, 0.4f), (tDirectObj.eObjType)i);
			button.m_ID = i;
		}

		tLevelSound sound = Make.Obj("LevelSound", null, 0, 0).AddComponent<tLevelSound>();
		sound.m_musicClips = Make.Clips("ThemeTune");
		sound.m_sfxClips = Make.Clips("WhatsAppNotify", "WhatsAppNext", "WhatsAppClose");

		tDirectGameManager manager = Make.Obj("DirectGameManager", null, 0, 0).AddComponent<tDirectGameManager>();
		manager.m_grid = Make.Box("Grid", manager.gameObject, 0, 0, 6, 4);
		// A thin box, so a ray meets the pieces' boxes in front of it first
		manager.m_grid.GetComponent<BoxCollider>().size = new Vector3(6, 4, 0.1f);
		manager.m_inventoryObjs = new GameObject[4];
		for (int i = 0; i < manager.m_inventoryObjs.Length; i++)
		{
			manager.m_inventoryObjs[i] = Make.Obj("Inventory", manager.gameObject, 4, 1.2f - 0.8f * i);
		}
		manager.m_prefabs = new tDirectObj[(int)tDirectObj.eObjType.Max];
		for (int i = 0; i < manager.m_prefabs.Length; i++)
		{
			manager.m_prefabs[i] = DirectPiece(Make.Prefab(((tDirectObj.eObjType)i).ToString()), (tDirectObj.eObjType)i);
			Make.Layer(manager.m_prefabs[i].gameObject, tGameData.eLayer3D);
		}
		// A beam is 0.393 units long unscaled (m_laserAdjustFactor); its box lies behind the grid's, so it never takes a click
		BoxCollider beam = manager.m_prefabs[(int)tDirectObj.eObjType.Beam].GetComponent<BoxCollider>();
		beam.size = new Vector3(0.1f, 0.393f, 0.1f);
		beam.center = new Vector3(0, 0, 0.3f);
		Make.Layer(control.gameObject, tGameData.eLayer3D);
		Make.Layer(manager.gameObject, tGameData.eLayer3D);
		Make.Help(control, "current_help_1");
	}

	// A piece: its box in front of the grid's, a renderer to tint and an animated child that opens when lit
	static tDirectObj DirectPiece(GameObject obj, tDirectObj.eObjType type)
	{
		if (obj.GetComponent<BoxCollider>() == null)
		{
			obj.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 1);
		}
		tDirectObj piece = obj.AddComponent<tDirectObj>();
		piece.m_objType = type;
		piece.m_matObj = obj.AddComponent<MeshRenderer>();
		piece.m_animObj = Make.Obj("Anim", obj, 0, 0);
		piece.m_animObj.AddComponent<Animation>();
		return piece;
	}
}
