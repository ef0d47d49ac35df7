/*
 * Drives tEditBox with typed keys. Backspace removes a character and Enter ends editing. A
 * password shows one star per character, while GetInputString keeps the real characters.
 */
using UnityEngine;
using Xunit;

public class EditBoxTests
{
	[Fact]
	public void TypingEditsTheButtonTextUntilEnter()
	{
		Host.Reset();
		tButton button = null;
		Host.Build(() =>
		{
			Make.Obj("EditBox", null, 0, 0).AddComponent<tEditBox>();
			button = Make.Button("Name", null, 0, 0, 200, 40, "Name");
		});
		Host.Frame();
		TextMesh text = button.m_textMesh.GetComponent<TextMesh>();

		tEditBox.Get().StartEdit(button, "Jo", tEditBox.eKeyboardType.Name);
		// Starting from "Jo": x is added, backspace removes it, n is added, and Enter ends
		// editing, giving "Jon".
		Host.Type("x\bn\n");
		Host.Frame();
		Assert.False(tEditBox.Get().IsEditing());
		Assert.Equal("Jon", text.text);

		tEditBox.Get().StartEdit(button, "ab", tEditBox.eKeyboardType.Password);
		Assert.Equal("**", text.text);
		// "ab" plus c gives "abc". Two backspaces leave "a", then z gives "az", shown as two stars
		// with an optional trailing bar.
		Host.Type("c\b\bz");
		Host.Frame();
		Assert.Matches(@"^\*\*\|?$", text.text);
		Host.Type("\n");
		Host.Frame();
		Assert.Equal("az", tEditBox.Get().GetInputString());
		Assert.Equal("**", text.text);
	}
}
