// Builds the objects every scene shares (the CommonControl), with the fields their Awake reads set first.
using UnityEngine;

public static class Common
{
	/// <summary>
	/// Everything is built under one root so the Make.Layer call at the end puts it all on the HUD
	/// layer. An object added outside root keeps its own layer and the 2D camera does not draw it.
	/// </summary>
	public static void Build()
	{
		GameObject root = Make.Obj("CommonControl", null, 0, 0);
		root.AddComponent<tCommonControl>();
		tGlobals globals = root.AddComponent<tGlobals>();
		globals.m_2DCamera = Make.Camera("2DCamera", root, 0, 0, -10, 320);
		// 1 << 8 is 256, so this camera draws the HUD layer and nothing else.
		globals.m_2DCamera.cullingMask = 1 << tGameData.eLayerHUD;
		globals.m_2DCamera.gameObject.AddComponent<CameraAspectScript>();
		MipMapBiasScript.TextureAndMipMapBias hudBias = new MipMapBiasScript.TextureAndMipMapBias { m_Texture = new Texture2D { name = "hud" }, m_MipMapBias = -0.5f };
		globals.m_2DCamera.gameObject.AddComponent<MipMapBiasScript>().m_MipMapBiasEntries = new[] { hudBias };

		Make.Obj("Player", root, 0, 0).AddComponent<tPlayer>();
		Make.Obj("GameData", root, 0, 0).AddComponent<tGameData>();
		Make.Obj("Localization", root, 0, 0).AddComponent<tLocalization>();
		Make.Obj("GameTime", root, 0, 0).AddComponent<tGameTime>();
		tAudioElement complete = new tAudioElement();
		complete.m_clip = new AudioClip { name = "puzzle_complete" };
		Make.Obj("Sound", root, 0, 0).AddComponent<tSound>().m_sfxClips = new tAudioElement[] { complete };
		Make.Obj("ButtonManager", root, 0, 0).AddComponent<tButtonManager>();

		// Fade background sits just in front of the 2D camera, its text in front of that
		tFade fade = Make.Obj("Fade", root, 0, 0).AddComponent<tFade>();
		fade.m_background = Make.Obj("FadeBackground", fade.gameObject, 0, 0, -8);
		fade.m_background.AddComponent<MeshRenderer>();
		fade.m_text = Text("FadeText", fade.gameObject, 0, 0);
		fade.m_text.transform.localPosition = new Vector3(0, 0, -9);

		// tBorder places its bits at the reference screen size (960 x 640) from the centre: half that is the screen's edge
		tBorder border = Make.Obj("Border", root, 0, 0).AddComponent<tBorder>();
		border.transform.localScale = new Vector3(0.5f, 0.5f, 1);
		// tBorder takes its bits in this order. The Edge calls below pick Top (1), Bottom (6),
		// Left (3) and Right (4) by index, so reordering this list moves the colliders.
		string[] bits = { "CornerTL", "Top", "CornerTR", "Left", "Right", "CornerBL", "Bottom", "CornerBR", "BlankTop", "BlankBottom" };
		border.m_bits = new GameObject[bits.Length];
		for (int i = 0; i < bits.Length; i++)
		{
			border.m_bits[i] = Make.Obj(bits[i], border.gameObject, 0, 0);
		}
		// The frame's edges reach 4 px into the screen: thin colliders there, screen-long at the border's half scale, so look shows where they lie
		Edge(border.m_bits[1], 0, -2, 1920, 4);
		Edge(border.m_bits[6], 0, 2, 1920, 4);
		Edge(border.m_bits[3], 2, 0, 4, 1280);
		Edge(border.m_bits[4], -2, 0, 4, 1280);

		// Lower z is nearer the 2D camera at z -10. Fade text (-9) and fade (-8) sit in front of
		// the message box (-6), then the pause menu (-5), then the HUD (-4).
		tMessageBox box = Make.Obj("MessageBox", root, 0, 0, -6).AddComponent<tMessageBox>();
		box.m_title = Text("MessageTitle", box.gameObject, 0, 80);
		box.m_message = Text("MessageText", box.gameObject, 0, 20);
		box.m_okButton = Localized(Make.Button("Ok", box.gameObject, 0, -80, 160, 50, "OK"), "msg_ok");
		box.m_yesButton = Localized(Make.Button("Yes", box.gameObject, -100, -80, 160, 50, "Yes"), "msg_yes");
		box.m_noButton = Localized(Make.Button("No", box.gameObject, 100, -80, 160, 50, "No"), "msg_no");

		tPauseMenu pause = Make.Obj("PauseMenu", root, 0, 0, -5).AddComponent<tPauseMenu>();
		pause.m_menuButtons = Make.Obj("PauseButtons", pause.gameObject, 0, 0);
		Localized(Make.Button("Resume", pause.m_menuButtons, 0, 80, 240, 60, "Resume"), "pause_resume");
		Localized(Make.Button("Restart", pause.m_menuButtons, 0, 0, 240, 60, "Restart"), "pause_restart");
		Localized(Make.Button("Quit", pause.m_menuButtons, 0, -80, 240, 60, "Quit"), "pause_quit");
		pause.m_nextButton = Localized(Make.Button("HelpNext", pause.gameObject, 380, -260, 140, 60, "Next"), "help_next");
		pause.m_nextButton.AddComponent<ScreenAnchor>();

		tGameHUDControl hud = Make.Obj("GameHUD", root, 0, 0, -4).AddComponent<tGameHUDControl>();
		// Time and pause keep to the top corners; well done sits at (0, 100) on a 3:2 screen, where tAnchor doubles its position
		hud.m_timeText = Text("Time", hud.gameObject, -400, 280);
		hud.m_timeText.gameObject.AddComponent<tScreenAnchor>();
		Make.Button("Pause", hud.gameObject, 430, 280, 60, 60, "II").gameObject.AddComponent<tScreenAnchor>();
		hud.m_wellDoneText = Text("WellDone", hud.gameObject, 0, 50);
		hud.m_wellDoneText.gameObject.AddComponent<tAnchor>();

		Make.Obj("ProjectSettings", root, 0, 0).AddComponent<tProjectSettings>();
		Make.Obj("Fuseboxx", root, 0, 0).AddComponent<tFuseboxx>();
		// The cast throws if the asset at that path is not a TextAsset. A missing asset leaves the
		// field null.
		Make.Obj("Conversations", root, 0, 0).AddComponent<tConversations>().m_conversationsFile = (TextAsset)Resources.Load("Conversations/conversations");
		Make.Obj("Facebook", root, 0, 0).AddComponent<tFacebook>();
		Make.Obj("EditBox", root, 0, 0).AddComponent<tEditBox>();
		Make.Obj("DebugMenu", root, 0, 0).AddComponent<tDebugMenu>();

		// All of it is 2D UI, seen (and clicked) through the 2D camera only
		Make.Layer(root, tGameData.eLayerHUD);
	}

	// The caption shows the string of that key in the chosen language
	public static GameObject Localized(tButton button, string key)
	{
		// The key goes on the caption's own object, beside its text mesh. The button's GameObject
		// is returned so it can go straight into a field.
		button.m_textMesh.gameObject.AddComponent<tLocalizedString>().m_stringID = key;
		return button.gameObject;
	}

	/// <summary>
	/// Centre and size are in the bit's local space, so the border's 0.5 scale halves them in the
	/// world: 1920 wide becomes 960, the reference width.
	/// </summary>
	static void Edge(GameObject bit, float x, float y, float w, float h)
	{
		BoxCollider edge = bit.AddComponent<BoxCollider>();
		edge.center = new Vector3(x, y, 0);
		edge.size = new Vector3(w, h, 1);
	}

	/// <summary>
	/// Starts with empty text and returns the tWideText on the object Make.Text built.
	/// </summary>
	static tWideText Text(string name, GameObject parent, float x, float y)
	{
		return Make.Text(name, parent, x, y, "").GetComponent<tWideText>();
	}
}
