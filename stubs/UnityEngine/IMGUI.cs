// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUILayoutOption, GUISkin, GUIStyle,
// GUIStyleState, FontStyle) (Unity engine, not available here). Nothing is drawn: GUI.Window calls its
// function at once, layout calls do nothing, and Label/TextField/TextArea/Toggle hand back their input.
// A Button returns true in the frame in which the host clicked its label through the stand-in-only GUIHost.
using System.Collections.Generic;

namespace UnityEngine
{
    // The project passes a font style as Unity's int value and names none.
    public enum FontStyle
    {
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public sealed class GUIStyle
    {
        readonly GUIStyleState m_Normal = new GUIStyleState();

        public GUIStyle() { }

        public GUIStyleState normal { get { return m_Normal; } }
        public float fixedWidth { get; set; }
        public int fontSize { get; set; }
        public bool wordWrap { get; set; }

        // Unity finds a style of the current skin by name; here a new style stands for it.
        public static implicit operator GUIStyle(string str) { return new GUIStyle(); }
    }

    public sealed class GUISkin
    {
        readonly GUIStyle m_VerticalScrollbar = new GUIStyle();
        readonly GUIStyle m_VerticalScrollbarThumb = new GUIStyle();

        public GUIStyle verticalScrollbar { get { return m_VerticalScrollbar; } }
        public GUIStyle verticalScrollbarThumb { get { return m_VerticalScrollbarThumb; } }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public class GUI
    {
        public delegate void WindowFunction(int id);

        static readonly GUISkin s_Skin = new GUISkin();

        public static Color contentColor { get; set; } = Color.white;

        public static GUISkin skin { get { return s_Skin; } }

        // No window is drawn; its contents run at once and it keeps the rectangle it was given.
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            func(id);
            return clientRect;
        }

        public static void DragWindow(Rect position) { }
    }

    public class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }

        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void FlexibleSpace() { }

        public static void Label(string text, params GUILayoutOption[] options) { }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) { return text; }
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return value; }

        public static bool Button(string text, params GUILayoutOption[] options) { return GUIHost.TakeClick(text); }
    }

    // Stand-in only (no such class in Unity): the host clicks IMGUI buttons by their label.
    // The host calls Click(label) and then steps a frame; in that frame's OnGUI the first Button with that
    // label returns true. The engine's frame loop calls EndFrame() after OnGUI, which drops clicks no button took.
    public static class GUIHost
    {
        static readonly List<string> s_Pending = new List<string>();

        public static void Click(string label) { s_Pending.Add(label); }

        public static void EndFrame() { s_Pending.Clear(); }

        internal static bool TakeClick(string label) { return s_Pending.Remove(label); }
    }
}
