// Laser Quest's scene: a 7 x 5 grid of 1-unit cells round the origin, seen by an orthographic 3D camera at 80 px a unit:
// cell (col,row) at pixel (240 + 80 col, 480 - 80 row), inventory slot i at (80, 440 - 80 i), palette button i at (200 + 80 i, 40).
using UnityEngine;

public static partial class Scenes
{
	public static void Game1LaserQuest()
	{
		tLQControl control = Make.Obj("GameControl", null, 0, 0).AddComponent<tLQControl>();
		control.m_game3DCamera = Make.Camera("GameCamera", control.gameObject, 0, 0, -10, 4);
		control.m_game3DCamera.cullingMask = 1 << tGameData.eLayer3D;
		control.m_introCamera = Make.Camera("IntroCamera", control.gameObject, 1.5f, -1, -12, 4);
		control.m_introCamera.enabled = false;
		control.m_parallaxMode = tMapScreen.eParallaxMode.RotateCamera;

		// Palette: one button per type the level file holds, below the grid
		control.m_editorBits = Make.Obj("EditorBits", control.gameObject, 0, 0);
		tLQObj.eObjType[] types = { tLQObj.eObjType.Laser, tLQObj.eObjType.Bulb, tLQObj.eObjType.Wall, tLQObj.eObjType.Mirror,
			tLQObj.eObjType.Splitter, tLQObj.eObjType.DoubleMirror, tLQObj.eObjType.Prism, tLQObj.eObjType.Bomb };
		for (int i = 0; i < types.Length; i++)
		{
			tLQObj button = LQObj(Make.Box("NewObjectButton", control.m_editorBits, -3.5f + i, -3.5f, 0.9f, 0.9f), types[i]);
			button.m_ID = (int)types[i];
		}

		tLevelSound sound = Make.Obj("LevelSound", null, 0, 0).AddComponent<tLevelSound>();
		sound.m_sfxClips = Make.Clips("LQPickup", "LQDrop", "LQRotate", "LQConnection", "LQBombAlarm", "LQBombExplode");
		sound.m_musicClips = Make.Clips("ThemeTune");

		tLQGameManager manager = Make.Obj("GameManager", null, 0, 0).AddComponent<tLQGameManager>();
		manager.m_gridWidth = 7;
		manager.m_gridHeight = 5;
		manager.m_gridCells = Make.Obj("GridCells", manager.gameObject, 0, 0);
		manager.m_gridObjs = Make.Obj("GridObjs", manager.gameObject, 0, 0);
		manager.m_gridBeams = Make.Obj("GridBeams", manager.gameObject, 0, 0);

		// In play in front of the pieces, so the mouse meets the play area (grid and inventory), never a piece; in the
		// editor behind them, as there the button manager drags a piece and a tap turns it
		GameObject background = Make.Box("Background", manager.gameObject, -1, 0, 9.2f, 5.2f);
		background.transform.localPosition = new Vector3(-1, 0, tGlobals.Get().m_bEditing ? 1 : -0.1f);
		manager.m_background = background.AddComponent<Animation>();
		manager.m_collision = background.GetComponent<BoxCollider>();

		manager.m_inventory = Make.Obj("Inventory", manager.gameObject, 0, 0).AddComponent<tLQInventory>();
		manager.m_inventory.m_items = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			manager.m_inventory.m_items[i] = Make.Obj("Item" + i, manager.m_inventory.gameObject, -5, 1.5f - i);
		}

		string[] names = { "Cell", "Laser", "Bulb", "Wall", "Mirror", "Splitter", "DoubleMirror", "Prism", "Bomb", "Debris", "Beam", "Floor" };
		manager.m_objPrefabs = new tLQObj[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			GameObject prefab = Make.Prefab(names[i]);
			prefab.layer = tGameData.eLayer3D;
			// a cell's and a beam's box are thinner than a piece's, so the mouse meets a piece on a cell first
			prefab.AddComponent<BoxCollider>().size = i == (int)tLQObj.eObjType.Beam ? new Vector3(0.02f, 1.5f, 0.8f) : new Vector3(0.9f, 0.9f, i == 0 ? 0.8f : 1);
			manager.m_objPrefabs[i] = LQObj(prefab, (tLQObj.eObjType)i);
		}

		Make.Layer(control.gameObject, tGameData.eLayer3D);
		Make.Layer(manager.gameObject, tGameData.eLayer3D);
		Make.Help(control, "laser_help_1");
	}

	static tLQObj LQObj(GameObject obj, tLQObj.eObjType type)
	{
		tLQObj lobj = obj.AddComponent<tLQObj>();
		lobj.m_objType = type;
		lobj.m_animObj = obj.AddComponent<Animation>();
		return lobj;
	}
}
