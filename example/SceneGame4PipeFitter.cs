// Pipe Fitter: the control with its cameras, palette and colour button, the level's sounds, and the grid manager with its cell prefabs.
using UnityEngine;

public static partial class Scenes
{
	public static void Game4PipeFitter()
	{
		// The grid is 1.965 world units square whatever its width: 500 pixels round the screen's centre at this size
		Camera camera = Make.Camera("Game3DCamera", null, 0, 0, -10, 1.2576f);
		camera.cullingMask = 1 << tGameData.eLayer3D;
		Camera intro = Make.Camera("IntroCamera", null, 0.3f, 0.2f, -10, 1.2576f);
		intro.enabled = false;

		tPGControl control = Make.Obj("PipeControl", null, 0, 0).AddComponent<tPGControl>();
		control.m_game3DCamera = camera;
		control.m_introCamera = intro;
		control.m_parallaxMode = tMapScreen.eParallaxMode.MoveCamera;
		control.m_editorBits = Make.Obj("EditorBits", control.gameObject, 0, 0);
		control.m_colourButton = Make.Button("ColourButton", control.m_editorBits, -1.4f, 0, 0.3f, 0.3f);
		control.m_colourButton.gameObject.AddComponent<MeshRenderer>();
		// Palette: two columns right of the grid, one cell of each type
		for (int i = 1; i < (int)tPGCell.eCellType.Max; i++)
		{
			tPGCell palette = PipeCell(Make.Obj("NewObjectButton", control.m_editorBits, i % 2 == 1 ? 1.25f : 1.6f, 0.875f - ((i - 1) / 2) * 0.35f), (tPGCell.eCellType)i);
			palette.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			tButton button = palette.GetComponent<tButton>();
			button.m_ID = i;
			button.m_bCanDrag = true;
		}

		tLevelSound sound = Make.Obj("LevelSound", null, 0, 0).AddComponent<tLevelSound>();
		sound.m_musicClips = Make.Clips("ThemeTune");
		sound.m_sfxClips = Make.Clips("PFRotate", "PFConnection");

		tPGGridManager grid = Make.Obj("PipeGridManager", null, 0, 0).AddComponent<tPGGridManager>();
		grid.m_grid = new tPGCell[0];
		// Colours are bits (red, green, blue) that mix as they meet
		grid.m_colours = new Color[] { Color.grey, Color.red, Color.green, Color.yellow, Color.blue, Color.magenta, Color.cyan, Color.white };
		grid.m_baseColours = new Color[] { Color.grey, Color.black };
		grid.m_waterObj = Make.Obj("Water", grid.gameObject, 0, -1);
		grid.m_cellPrefabs = new tPGCell[(int)tPGCell.eCellType.Max];
		for (int i = 0; i < grid.m_cellPrefabs.Length; i++)
		{
			grid.m_cellPrefabs[i] = PipeCell(Make.Prefab("Cell"), (tPGCell.eCellType)i);
			Make.Layer(grid.m_cellPrefabs[i].gameObject, tGameData.eLayer3D);
		}
		Make.Layer(control.gameObject, tGameData.eLayer3D);
		Make.Layer(grid.gameObject, tGameData.eLayer3D);
		Make.Help(control, "pipe_help_1");
	}

	// A cell a grid square in size, a button, with a part for each material SetMaterialColour colours
	static tPGCell PipeCell(GameObject obj, tPGCell.eCellType type)
	{
		obj.AddComponent<BoxCollider>().size = new Vector3(0.393f, 0.393f, 1);
		obj.AddComponent<tButton>();
		foreach (string part in new[] { "pipe1", "pipe2", "pipe3", "pipe4", "pipe5", "base1" })
		{
			Make.Obj(part, obj, 0, 0).AddComponent<MeshRenderer>().sharedMaterial = new Material { name = part };
		}
		tPGCell cell = obj.AddComponent<tPGCell>();
		cell.m_type = type;
		return cell;
	}
}
