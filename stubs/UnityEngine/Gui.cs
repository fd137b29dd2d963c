// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine): every call is recorded for the
// host with its rect in screen coordinates; the host's click makes the control under it react.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Font : Object { }

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			normal = new GUIStyleState { textColor = other.normal.textColor };
			font = other.font;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
		}

		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	public class GUISkin : Object
	{
		public GUIStyle button = new GUIStyle();
		public GUIStyle textField = new GUIStyle();
		public GUIStyle toggle = new GUIStyle();
	}

	public static class GUIUtility
	{
		/// <summary>Rotation is not drawn, so it is ignored.</summary>
		public static void RotateAroundPivot(float angle, Vector2 pivot) { }
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static GUISkin skin = new GUISkin();
		static List<GuiCall> calls = new List<GuiCall>();
		static readonly Stack<Vector2> offsets = new Stack<Vector2>();
		static Vector2? click;
		static string typed;
		static Rect? focused;

		internal static void BeginFrame(Vector2? frameClick, string frameTyped)
		{
			calls = new List<GuiCall>();
			offsets.Clear();
			click = frameClick;
			typed = frameTyped;
		}

		internal static List<GuiCall> EndFrame() { return calls; }

		static Vector2 Offset { get { return offsets.Count == 0 ? Vector2.zero : offsets.Peek(); } }

		static Rect Record(string kind, string text, Rect rect, bool on = false)
		{
			Rect screen = new Rect(rect.x + Offset.x, rect.y + Offset.y, rect.width, rect.height);
			calls.Add(new GuiCall { kind = kind, text = text ?? "", rect = screen, color = color, on = on });
			return screen;
		}

		/// <summary>The first control drawn under the click takes it.</summary>
		static bool Clicked(Rect screen)
		{
			if (!click.HasValue || !screen.Contains(click.Value)) return false;
			click = null;
			return true;
		}

		static string Name(Texture texture) { return texture == null ? "null" : texture.name; }

		public static void DrawTexture(Rect rect, Texture texture) { Record("DrawTexture", Name(texture), rect); }
		public static void Box(Rect rect, string text) { Record("Box", text, rect); }
		/// <summary>
		/// The style is ignored and only the text is recorded, whereas Unity draws the box with the
		/// given style.
		/// </summary>
		public static void Box(Rect rect, string text, GUIStyle style) { Record("Box", text, rect); }
		public static void Box(Rect rect, Texture image) { Record("Box", Name(image), rect); }
		public static void Label(Rect rect, string text) { Record("Label", text, rect); }

		/// <summary>
		/// One click position stands for both the press and the release that Unity needs inside the
		/// rect before Button returns true.
		/// </summary>
		public static bool Button(Rect rect, string text) { return Clicked(Record("Button", text, rect)); }
		public static bool Button(Rect rect, string text, GUIStyle style) { return Button(rect, text); }
		public static bool Button(Rect rect, Texture image, GUIStyle style) { return Button(rect, Name(image)); }

		public static bool Toggle(Rect rect, bool value, string text)
		{
			Rect screen = Record("Toggle", text, rect, value);
			if (!Clicked(screen)) return value;
			calls[calls.Count - 1].on = !value;
			return !value;
		}

		/// <summary>Segments share the width equally; a click picks the one under it.</summary>
		public static int Toolbar(Rect rect, int selected, string[] texts)
		{
			float w = rect.width / texts.Length;
			for (int i = 0; i < texts.Length; i++)
				if (Clicked(Record("Button", texts[i], new Rect(rect.x + i * w, rect.y, w, rect.height), i == selected))) selected = i;
			return selected;
		}

		static string Field(string kind, Rect rect, string text, int maxLength, char? mask)
		{
			text = text ?? "";
			Rect screen = new Rect(rect.x + Offset.x, rect.y + Offset.y, rect.width, rect.height);
			if (click.HasValue && screen.Contains(click.Value)) { focused = screen; click = null; }
			// As on the device, the on-screen keyboard hands back the whole text of the field.
			if (typed != null && focused.HasValue && focused.Value.Equals(screen))
			{
				text = typed;
				typed = null;
			}
			if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
			Record(kind, mask.HasValue ? new string(mask.Value, text.Length) : text, rect);
			return text;
		}

		public static string TextField(Rect rect, string text) { return Field("TextField", rect, text, -1, null); }
		public static string TextField(Rect rect, string text, int maxLength) { return Field("TextField", rect, text, maxLength, null); }
		public static string PasswordField(Rect rect, string text, char mask) { return Field("PasswordField", rect, text, -1, mask); }
		public static string PasswordField(Rect rect, string text, char mask, int maxLength) { return Field("PasswordField", rect, text, maxLength, mask); }

		/// <summary>
		/// Groups only shift their controls, so a control outside the group's rect is still
		/// recorded and can take a click, unlike Unity, which clips it away.
		/// </summary>
		public static void BeginGroup(Rect rect) { offsets.Push(Offset + new Vector2(rect.x, rect.y)); }
		public static void EndGroup() { if (offsets.Count > 0) offsets.Pop(); }

		/// <summary>The scroll position is kept inside the content, as Unity does.</summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0, Mathf.Max(0, viewRect.width - position.width));
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0, Mathf.Max(0, viewRect.height - position.height));
			offsets.Push(Offset + new Vector2(position.x, position.y) - scrollPosition);
			return scrollPosition;
		}
		public static void EndScrollView() { EndGroup(); }
	}
}
