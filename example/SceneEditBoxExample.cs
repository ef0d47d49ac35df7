using UnityEngine;

public static partial class Scenes
{
	// tEditBox's example: one button; clicking it starts typing a name into its text (backspace deletes, Enter ends)
	public static void EditBoxExample()
	{
		GameObject form = Make.Obj("NameForm", null, 0, 0, -3);
		form.AddComponent<tEditBoxExample>();
		Common.Localized(Make.Button("Name", form, 0, 0, 400, 60, "Type a name"), "editbox_name");
		Make.Layer(form, tGameData.eLayerHUD);
	}
}

// On the button's parent: receives its click and starts the edit
public class tEditBoxExample : MonoBehaviour
{
	void Start()
	{
		tButtonManager.Get().Initialise();
	}

	void OnNameClicked(tButton button)
	{
		tEditBox.Get().StartEdit(button, string.Empty, tEditBox.eKeyboardType.Name);
	}
}
