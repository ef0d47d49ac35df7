using UnityEngine;

public static partial class Scenes
{
	// Loaded above a game scene being edited: the Save button (bottom left of the screen)
	public static void EditorMenu()
	{
		tEditorMenuScreen menu = Make.Obj("EditorMenu", null, 0, 0, -3).AddComponent<tEditorMenuScreen>();
		menu.m_editButtons = Make.Obj("EditButtons", menu.gameObject, 0, 0);
		Common.Localized(Make.Button("Save", menu.m_editButtons, -400, -290, 120, 50, "Save"), "editor_save");
		Make.Layer(menu.gameObject, tGameData.eLayerHUD);
	}
}
