// Small helpers the scene builders use to make objects the way a Unity scene file would hold them.
using UnityEngine;

public static class Make
{
	static GameObject s_prefabs;

	public static GameObject Obj(string name, GameObject parent, float x, float y, float z = 0)
	{
		GameObject obj = new GameObject(name);
		if (parent != null)
		{
			obj.transform.parent = parent.transform;
		}
		obj.transform.localPosition = new Vector3(x, y, z);
		return obj;
	}

	public static GameObject Text(string name, GameObject parent, float x, float y, string text)
	{
		GameObject obj = Obj(name, parent, x, y);
		obj.AddComponent<MeshRenderer>();
		obj.AddComponent<TextMesh>().text = text;
		obj.AddComponent<tWideText>();
		return obj;
	}

	public static GameObject Box(string name, GameObject parent, float x, float y, float w, float h)
	{
		GameObject obj = Obj(name, parent, x, y);
		obj.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
		return obj;
	}

	public static tButton Button(string name, GameObject parent, float x, float y, float w, float h, string caption = null)
	{
		tButton button = Box(name, parent, x, y, w, h).AddComponent<tButton>();
		if (caption != null)
		{
			button.m_textMesh = Text("Text", button.gameObject, 0, 0, caption).GetComponent<tWideText>();
		}
		return button;
	}

	// Prefabs sit under an inactive holder, so they never run themselves
	public static GameObject Prefab(string name)
	{
		if (s_prefabs == null)
		{
			s_prefabs = new GameObject("Prefabs");
			s_prefabs.active = false;
		}
		return Obj(name, s_prefabs, 0, 0);
	}

	// Puts the object and everything under it on a layer (cameras see and click by layer)
	public static void Layer(GameObject root, int layer)
	{
		foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
		{
			t.gameObject.layer = layer;
		}
	}

	// One sound element a name, for a tLevelSound's clip arrays
	public static tAudioElement[] Clips(params string[] names)
	{
		tAudioElement[] clips = new tAudioElement[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			clips[i] = new tAudioElement();
			clips[i].m_clip = new AudioClip { name = names[i] };
		}
		return clips;
	}

	// A game's help: one page in front of the 2D camera, shown by the pause menu the first time the type is played
	public static void Help(tGameControl control, string stringID)
	{
		control.m_helpTemplate = Obj("Help", control.gameObject, 0, 100, -5);
		GameObject page = Text("HelpPage1", control.m_helpTemplate, 0, 0, "");
		page.AddComponent<tLocalizedString>().m_stringID = stringID;
		control.m_helpPages = new GameObject[] { page };
		control.m_helpTemplate.layer = page.layer = tGameData.eLayerHUD;
	}

	public static Camera Camera(string name, GameObject parent, float x, float y, float z, float orthoSize)
	{
		Camera camera = Obj(name, parent, x, y, z).AddComponent<Camera>();
		camera.orthographicSize = orthoSize;
		return camera;
	}
}
