// The chapter maps, the hub loaded above them (MapScreenCommon) and the comic screen.
// 2D objects (layer 8) are placed in screen pixels from the centre, as the 2D camera sees them.
using UnityEngine;

public static partial class Scenes
{
	// tGameData pairs scenes and chapters by index, so the third scene is the VentShaft chapter
	public static void MapScreen1LiftShaft() { Map(tGameData.eChapter.LiftShaft); }
	public static void MapScreen2LockedDoor() { Map(tGameData.eChapter.LockedDoor); }
	public static void MapScreen3PipeRoom() { Map(tGameData.eChapter.VentShaft); }
	/// <summary>
	/// By the same pairing, the fourth scene builds the PipeRoom chapter's map and the fifth builds
	/// the ControlPanel one.
	/// </summary>
	public static void MapScreen4ControlPanel() { Map(tGameData.eChapter.PipeRoom); }
	public static void MapScreen5VentShaft() { Map(tGameData.eChapter.ControlPanel); }
	public static void MapScreen6Bomb() { Map(tGameData.eChapter.Bomb); }

	// The map itself, seen by its own camera (layer 9) that the tilt moves
	static void Map(tGameData.eChapter chapter)
	{
		tMapScreen map = Make.Obj("MapScreen", null, 0, 0).AddComponent<tMapScreen>();
		map.m_chapter = chapter;
		tLevelSound sound = map.gameObject.AddComponent<tLevelSound>();
		// The music clip's name is "map" plus the chapter's enum value plus one, so chapter value
		// 2 plays "map3".
		sound.m_musicClips = Make.Clips("map" + ((int)chapter + 1));
		sound.m_sfxClips = Make.Clips("whatsapp_notify", "whatsapp_next", "whatsapp_close");
		// m_music holds the same AudioClip object as the sound's first music element.
		map.m_music = sound.m_musicClips[0].m_clip;
		map.m_parallaxMode = tMapScreen.eParallaxMode.MoveCamera;
		map.m_camera = Make.Camera("MapCamera", map.gameObject, 0, 0, -10, 320);
		map.m_camera.cullingMask = 1 << tGameData.eLayer3D;
		// At depth -1 this camera renders before cameras with a greater depth, which draw over it.
		map.m_camera.depth = -1;
		// The tilt may move the camera through a 160 by 120 window round the origin.
		map.m_cameraMinX = -80;
		map.m_cameraMaxX = 80;
		map.m_cameraMinY = -60;
		map.m_cameraMaxY = 60;

		// Per type: where the hub puts its button (hub coordinates) and the spot on the map its line points at
		map.m_markers = Make.Obj("Markers", map.gameObject, 0, 0).AddComponent<tMarkers>();
		// m_buttPos and m_markers are not created here, so each must hold at least eGameType.Max
		// entries. Button spots go two to a row, 130 apart: i = 3 gives (70, 20). Markers go three
		// to a row: i = 4 gives (0, -80).
		for (int i = 0; i < (int)tGameData.eGameType.Max; i++)
		{
			map.m_markers.m_buttPos[i] = Make.Obj("ButtonPos" + i, map.m_markers.gameObject, -60 + i % 2 * 130, 150 - i / 2 * 130);
			map.m_markers.m_markers[i] = Make.Text("Marker" + i, map.m_markers.gameObject, -90 + i % 3 * 90, 100 - i / 3 * 180, "x");
		}
		map.m_lasers = new GameObject[2];
		for (int i = 0; i < map.m_lasers.Length; i++)
		{
			// Two lasers, at x -20 and 20 on y -40.
			map.m_lasers[i] = Make.Obj("Laser" + i, map.gameObject, -20 + 40 * i, -40);
			map.m_lasers[i].AddComponent<MeshRenderer>();
		}
		// m_bombTimer is set only for the Bomb chapter's map.
		if (chapter == tGameData.eChapter.Bomb)
		{
			map.m_bombTimer = Make.Text("BombTimer", map.gameObject, 0, 200, "").GetComponent<TextMesh>();
		}
		Make.Layer(map.gameObject, tGameData.eLayer3D);
	}

	// The hub: everything that clicks sends its message up to tMapScreenCommon (or the panel it sits in)
	public static void MapScreenCommon()
	{
		tMapScreenCommon hub = Make.Obj("MapScreenCommon", null, 0, 0).AddComponent<tMapScreenCommon>();
		GameObject root = hub.gameObject;
		hub.m_areaNameObj = Make.Text("AreaName", root, 0, 285, "").GetComponent<tWideText>();
		hub.m_areaNameObj.gameObject.AddComponent<ScreenAnchor>();
		// Button here is this file's helper, so the caption comes from a localization key and is
		// not literal text.
		Button("BackButton", root, -420, 225, 100, 50, "back").gameObject.AddComponent<tScreenAnchor>();
		Button("Gallery", root, 420, 280, 100, 50, "gallery").gameObject.AddComponent<tScreenAnchor>();
		GameObject chapters = Make.Obj("ChapterButtons", root, 0, -285);
		chapters.AddComponent<ScreenAnchor>();
		for (int i = 0; i < (int)tGameData.eChapter.Max; i++)
		{
			// Chapter buttons sit 100 apart from x -250, and each ID is the chapter's index, so i
			// = 2 sits at -50. Their captions are plain numbers, 1 upwards.
			Make.Button("ChapterButton", chapters, -250 + 100 * i, 0, 90, 50, (i + 1).ToString()).m_ID = i;
		}

		tLevelTypeSelection types = Make.Obj("PuzzleTypes", root, -300, 0).AddComponent<tLevelTypeSelection>();
		types.gameObject.AddComponent<tScreenAnchor>();
		types.m_buttons = new tTypeButton[(int)tGameData.eGameType.Max];
		for (int i = 0; i < types.m_buttons.Length; i++)
		{
			// Every type button is made at the column's origin; nothing here spreads them out.
			tButton button = Make.Button("PuzzleTypeButton", types.gameObject, 0, 0, 110, 90);
			button.m_ID = i;
			types.m_buttons[i] = button.gameObject.AddComponent<tTypeButton>();
			types.m_buttons[i].m_gameType = (tGameData.eGameType)i;
			// The backdrop sits at z 1, behind the button's name and its solved text.
			types.m_buttons[i].m_backdrop = Make.Obj("Backdrop", button.gameObject, 0, 0, 1).AddComponent<MeshRenderer>();
			Label("TypeName", button.gameObject, 0, 20, "type" + i);
			types.m_buttons[i].m_percentMesh = Make.Text("Solved", button.gameObject, 0, -20, "").GetComponent<TextMesh>();
		}

		// tAnchor keeps x in step with the screen's width: twice this at 960 x 640
		GameObject panel = Make.Obj("LevelPanel", root, 165, 0);
		panel.AddComponent<tAnchor>();
		tLevelSelectControl levels = Make.Obj("LevelSelect", panel, 0, 0).AddComponent<tLevelSelectControl>();
		levels.m_levelButtonColours = new Color[] { Color.red, Color.yellow, Color.green, Color.cyan, Color.blue, Color.magenta };
		Label("LevelsTitle", levels.gameObject, 0, 225, "levels");
		levels.m_lineEndObj = new GameObject[] { Make.Obj("LineEndLeft", levels.gameObject, -75, 200), Make.Obj("LineEndRight", levels.gameObject, 75, 200) };
		tScrollList list = Make.Obj("LevelList", levels.gameObject, 0, 0).AddComponent<tScrollList>();
		// The list starts with no item colliders.
		list.m_listItems = new BoxCollider[0];
		list.m_scrollObject = Make.Obj("Levels", list.gameObject, 0, 0);
		list.m_topLimitObject = Make.Obj("ListTop", levels.gameObject, 0, 200);
		list.m_bottomLimitObject = Make.Obj("ListBottom", levels.gameObject, 0, -200);
		levels.m_scrollList = list;
		GameObject prefab = Make.Prefab("LevelButton");
		// The prefab sits under the inactive Prefabs holder, so the copies made from it carry this
		// 140 by 60 box, the number at x -35 and the time and lock, which share x 25.
		prefab.AddComponent<BoxCollider>().size = new Vector3(140, 60, 1);
		prefab.AddComponent<tButton>().m_textMesh = Make.Text("LevelNumber", prefab, -35, 0, "").GetComponent<tWideText>();
		tLevelButton levelButton = prefab.AddComponent<tLevelButton>();
		levelButton.m_timeText = Make.Text("BestTime", prefab, 25, 0, "").GetComponent<tWideText>();
		levelButton.m_lock = Label("Lock", prefab, 25, 0, "locked");
		levels.m_levelButtonPrefab = prefab;
		// The prefab is not under root, so the Layer call at the end of this method would not
		// reach it.
		Make.Layer(prefab, tGameData.eLayerHUD);

		tBlueprintControl blueprint = Make.Obj("Blueprint", panel, 0, -190).AddComponent<tBlueprintControl>();
		blueprint.gameObject.AddComponent<tScreenAnchor>();
		Label("BlueprintTitle", blueprint.gameObject, 0, 20, "blueprint");
		blueprint.m_percentText = Make.Text("BlueprintPercent", blueprint.gameObject, 0, -15, "").GetComponent<tWideText>();

		hub.m_mapLines = new tMapLine[2];
		for (int i = 0; i < hub.m_mapLines.Length; i++)
		{
			// Map lines sit at z 1, behind the hub's other 2D objects.
			hub.m_mapLines[i] = Make.Obj("MapLine" + (i + 1), root, 0, 0, 1).AddComponent<tMapLine>();
			hub.m_mapLines[i].m_lineObjs = new GameObject[4];
			string[] parts = { "Leg1", "Leg2", "Ball", "Corner" };
			for (int j = 0; j < parts.Length; j++)
			{
				hub.m_mapLines[i].m_lineObjs[j] = Make.Obj(parts[j], hub.m_mapLines[i].gameObject, 0, 0);
				hub.m_mapLines[i].m_lineObjs[j].AddComponent<MeshRenderer>();
			}
		}
		hub.m_hubHelpers = new GameObject[] { Label("HelperPlay", root, 150, 200, "helper_play"), Label("HelperSwitch", root, -300, 230, "helper_switch") };
		// Both helpers start hidden.
		hub.m_hubHelpers[0].active = hub.m_hubHelpers[1].active = false;

		// The chat sits at z -1. Its three bubbles stack at y 80, 0 and -80.
		tWhatsAppControl chat = Make.Obj("WhatsApp", root, 0, 40, -1).AddComponent<tWhatsAppControl>();
		chat.m_bubbles = new tWhatsAppBubble[3];
		for (int i = 0; i < chat.m_bubbles.Length; i++)
		{
			GameObject bubble = Make.Text("Bubble" + (i + 1), chat.gameObject, 0, 80 - 80 * i, "");
			chat.m_bubbles[i] = bubble.AddComponent<tWhatsAppBubble>();
			chat.m_bubbles[i].m_textMesh = bubble.GetComponent<tWideText>();
		}

		// The award box, at z -2, stands in front of the chat. It holds one label per chapter, all
		// at (0, 20), with keys "award1" upwards.
		tAwardBox award = Make.Obj("AwardBox", root, 0, 0, -2).AddComponent<tAwardBox>();
		Label("AwardTitle", award.gameObject, 0, 100, "award");
		award.m_awards = new GameObject[(int)tGameData.eChapter.Max];
		for (int i = 0; i < award.m_awards.Length; i++)
		{
			award.m_awards[i] = Label("Award" + (i + 1), award.gameObject, 0, 20, "award" + (i + 1));
		}
		Button("AwardOK", award.gameObject, 0, -80, 160, 50, "ok");
		// Puts every object under the hub on the HUD layer, including the labels the Label and
		// Button helpers made.
		Make.Layer(root, tGameData.eLayerHUD);
	}

	// Eight comics (0 the intro, 7 its sequel, 1 to 6 between chapters): two panels close up, then the whole page
	public static void ComicScene()
	{
		tComicScreen screen = Make.Obj("ComicScreen", null, 0, 0).AddComponent<tComicScreen>();
		// No camera of its own: tComic moves this shared 2D camera.
		screen.m_comicCamera = tGlobals.Get().m_2DCamera;
		screen.gameObject.AddComponent<tLevelSound>().m_musicClips = Make.Clips("comic_theme", "final_comic");
		screen.m_comics = new tComic[8];
		// Index e describes entry e: panel 1 at (-240, 160) with size 160, panel 2 at (240, -160)
		// with size 160, and the whole page at (0, 0) with size 320.
		float[] x = { -240, 240, 0 }, y = { 160, -160, 0 }, size = { 160, 160, 320 }, bubbleY = { 260, -60, -230 };
		for (int c = 0; c < screen.m_comics.Length; c++)
		{
			screen.m_comics[c] = Make.Obj("Comic" + c, screen.gameObject, 0, 0).AddComponent<tComic>();
			screen.m_comics[c].m_entries = new tComicAnimEntry[x.Length];
			for (int e = 0; e < x.Length; e++)
			{
				tComicAnimEntry entry = new tComicAnimEntry();
				entry.m_moveDuration = 1.0f;
				entry.m_waitTime = 1.5f;
				entry.m_camera = Make.Camera("Panel" + (e + 1), screen.m_comics[c].gameObject, x[e], y[e], -10, size[e]);
				// These cameras only mark a target position and size for tComic's tween, so they
				// stay disabled.
				entry.m_camera.enabled = false;
				// The key joins the comic and entry numbers: comic 3's second bubble reads
				// "comic3_2".
				entry.m_speechBubble = Label("Comic" + c + "Bubble" + (e + 1), screen.m_comics[c].gameObject, x[e], bubbleY[e], "comic" + c + "_" + (e + 1));
				screen.m_comics[c].m_entries[e] = entry;
			}
		}
		Button("ContinueButton", screen.gameObject, 380, -260, 160, 50, "continue");
		Make.Layer(screen.gameObject, tGameData.eLayerHUD);
	}

	// A text whose words come from the strings file
	static GameObject Label(string name, GameObject parent, float x, float y, string key)
	{
		GameObject label = Make.Text(name, parent, x, y, "");
		label.AddComponent<tLocalizedString>().m_stringID = key;
		return label;
	}

	static tButton Button(string name, GameObject parent, float x, float y, float w, float h, string key)
	{
		// The caption is empty but not null, so Make.Button still makes the Text child and
		// m_textMesh is set for the next line. A null caption would leave it unset.
		tButton button = Make.Button(name, parent, x, y, w, h, "");
		button.m_textMesh.gameObject.AddComponent<tLocalizedString>().m_stringID = key;
		return button;
	}
}
