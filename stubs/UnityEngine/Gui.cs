// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI (GUI, GUISkin, GUIStyle, Event, TextEditor).
// Nothing is drawn: each control is recorded (kind, text, absolute rect, enabled) and host clicks and typing
// come back through it. Written for this project; it is not the real Unity engine.
using System.Collections.Generic;

namespace UnityEngine {
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum EventType { MouseDown, MouseUp, KeyDown, KeyUp, Repaint, Layout }

	public class GUIStyle {
		public TextAnchor alignment { get; set; }
	}

	public class GUISkin {
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle toggle { get; set; } = new GUIStyle();
		public GUIStyle textField { get; set; } = new GUIStyle();
	}

	public class GUIContent {
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public string text { get; set; } = "";
	}

	public class Event {
		public static Event current { get; set; } = new Event { type = EventType.Repaint };
		public EventType type { get; set; }
		public bool control { get; set; }
		public KeyCode keyCode { get; set; }
	}

	// A control drawn in the last frame (stand-in only): Button, Toggle, TextField, TextArea, Label or Box.
	public class GuiControl {
		public string Kind;
		public string Text;
		public Rect Rect;
		public bool Enabled;
		public bool Value;
	}

	public static class GUI {
		static readonly Stack<Vector2> offsets = new Stack<Vector2>();
		static Vector2 offset;
		static int fields;
		internal static List<GuiControl> record = new List<GuiControl>();

		public static GUISkin skin { get; set; } = new GUISkin();
		public static bool enabled { get; set; } = true;
		public static string tooltip { get; set; } = "";

		internal static void BeginFrame(Event e) {
			Event.current = e ?? new Event { type = EventType.Repaint };
			enabled = true;
			tooltip = "";
			offsets.Clear();
			offset = default;
			fields = 0;
			record = new List<GuiControl>();
		}

		static GuiControl Add(string kind, Rect r, string text, bool value = false) {
			var c = new GuiControl { Kind = kind, Text = text, Rect = new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height), Enabled = enabled, Value = value };
			record.Add(c);
			return c;
		}

		// The host's click lands on the first enabled control drawn under it.
		static bool Hit(GuiControl c) {
			if (!c.Enabled || EngineHost.click == null || !c.Rect.Contains(EngineHost.click.Value)) return false;
			EngineHost.click = null;
			return true;
		}

		public static bool Button(Rect position, string text) { return Hit(Add("Button", position, text)); }
		public static bool Toggle(Rect position, bool value, string text) { return Hit(Add("Toggle", position, text, value)) ? !value : value; }
		public static string TextField(Rect position, string text) { return Field("TextField", position, text); }
		public static string TextArea(Rect position, string text) { return Field("TextArea", position, text); }
		public static void Label(Rect position, string text) { Add("Label", position, text); }
		public static void Box(Rect position, string text) { Add("Box", position, text); }

		static string Field(string kind, Rect position, string text) {
			var c = Add(kind, position, text);
			return ++fields == EngineHost.typeNumber && c.Enabled ? EngineHost.typeText : text;
		}

		public static void BeginGroup(Rect position) {
			offsets.Push(offset);
			offset += position.position;
		}

		public static void EndGroup() { if (offsets.Count > 0) offset = offsets.Pop(); }

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) {
			offsets.Push(offset);
			offset += position.position - scrollPosition - viewRect.position;
			return scrollPosition;
		}

		public static void EndScrollView() { EndGroup(); }
	}

	// Copy and paste go through the host's clipboard (EngineHost.Clipboard).
	public class TextEditor {
		bool all;
		public GUIContent content { get; set; } = new GUIContent();
		public void SelectAll() { all = true; }
		public void Copy() { if (all) EngineHost.Clipboard = content.text; }
		public void Paste() { content.text = all ? EngineHost.Clipboard : content.text + EngineHost.Clipboard; all = false; }
	}
}
