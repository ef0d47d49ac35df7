/*
 * Checks the on-screen log's filtering by type, its wrapping of long lines, and the button that
 * cycles the type.
 */
using UnityEngine;
using Xunit;

public class LogTests
{
	static bool Shown(string text)
	{
		return Host.Look().Exists(l => l.StartsWith("  gui \"" + text + "\" @ "));
	}

	[Fact]
	public void LongLinesWrapAndOnlyTheChosenTypeIsShown()
	{
		Host.Reset();
		string head = new string('a', 70);
		// Seventy characters plus three: shown wrapped, with the rest on a line starting with
		// "...".
		tLog.Log(tLog.eType.Ads, head + "bcd");
		tLog.Log(tLog.eType.Push, "a push line");
		tLog.s_logType = tLog.eType.Push;
		Host.Frame();
		Assert.True(Shown("a push line"));
		Assert.False(Shown(head));

		// The Log Type button (GUI y from the top) steps to the next type
		Host.SetMouse(60, 640 - 30);
		Host.SetMouseButton(true);
		Host.Frame();
		Assert.Equal(tLog.eType.Ads, tLog.s_logType);
		Assert.True(Shown(head));
		Assert.True(Shown("...bcd"));
		Assert.False(Shown("a push line"));
		// Turns the log display off again, since s_logType is static.
		tLog.s_logType = tLog.eType.None;
	}
}
