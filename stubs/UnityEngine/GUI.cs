// Stands in for Unity's immediate-mode GUI; not the real engine. Nothing is drawn: each item is recorded with its
// rect (origin top left) for Host.Look, rows are 20 px, and a button is true on the frame the mouse goes down in it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public Font font;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		internal static List<KeyValuePair<string, Rect>> s_items = new List<KeyValuePair<string, Rect>>();
		internal static Stack<Rect> s_areas = new Stack<Rect>();
		internal static float s_rowY;

		internal static bool Item(string text, Rect r, bool button)
		{
			s_items.Add(new KeyValuePair<string, Rect>(text, r));
			return button && Input.GetMouseButtonDown(0) && r.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
		internal static Rect Area { get { return s_areas.Count > 0 ? s_areas.Peek() : new Rect(0, 0, Screen.width, Screen.height); } }
		internal static Rect Row()
		{
			Rect a = Area;
			s_rowY += 20;
			return new Rect(a.x, a.y + s_rowY - 20, a.width, 20);
		}

		public static bool Button(Rect position, string text) { Rect a = Area; return Item(text, new Rect(a.x + position.x, a.y + position.y, position.width, position.height), true); }
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { GUI.s_areas.Push(screenRect); GUI.s_rowY = 0; }
		public static void EndArea() { if (GUI.s_areas.Count > 0) GUI.s_areas.Pop(); GUI.s_rowY = 0; }
		public static void Label(string text) { GUI.Item(text, GUI.Row(), false); }
		public static void Label(string text, GUIStyle style) { Label(text); }
		public static bool Button(string text) { return GUI.Item(text, GUI.Row(), true); }
	}
}
