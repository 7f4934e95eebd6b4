// A stand-in for the Unity engine: immediate-mode GUI. OnGUI runs once a frame; every control
// drawn is recorded (kind, rect on screen, texture name or text) for the host to show.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperCenter, MiddleCenter }

    public enum FontStyle { Normal, Bold }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyle()
        {
        }

        /// <summary>
        /// Copies only the normal background, font size, font style and alignment; Unity's copy
        /// constructor copies every setting, hover and active states included.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            normal.background = other.normal.background;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
        }

        public GUIStyleState normal { get; } = new GUIStyleState();
        public GUIStyleState hover { get; } = new GUIStyleState();
        public GUIStyleState active { get; } = new GUIStyleState();
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public class GUISkin : Object
    {
        public GUIStyle button { get; } = new GUIStyle();
        public GUIStyle label { get; } = new GUIStyle();

        public GUIStyle GetStyle(string styleName)
        {
            // Any name but label gives the button style here, while Unity looks the name up among
            // the skin's styles.
            return styleName.ToLower() == "label" ? label : button;
        }
    }

    /// <summary>One control drawn in the last frame, with its rect on screen.</summary>
    public struct GUIControl
    {
        public string Kind;
        public Rect Rect;
        public string Content;
        public string Skin;
        public int Depth;
    }

    public static class GUI
    {
        private static readonly GUISkin DefaultSkin = new GUISkin { name = "default" };
        private static readonly Stack<Vector2> Groups = new Stack<Vector2>();
        private static GUISkin _skin;

        /// <summary>Every control drawn in the last frame, in drawing order.</summary>
        public static List<GUIControl> Drawn { get; private set; } = new List<GUIControl>();

        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }

        public static GUISkin skin
        {
            get { return _skin ?? DefaultSkin; }
            set { _skin = value; }
        }

        internal static void BeginFrame()
        {
            Drawn = new List<GUIControl>();
        }

        internal static void BeginBehaviour()
        {
            _skin = null;
            color = Color.white;
            depth = 0;
            Groups.Clear();
        }

        private static Rect Record(string kind, Rect rect, string content)
        {
            var offset = Groups.Count > 0 ? Groups.Peek() : Vector2.zero;
            var screen = new Rect(rect.x + offset.x, rect.y + offset.y, rect.width, rect.height);
            Drawn.Add(new GUIControl { Kind = kind, Rect = screen, Content = content, Skin = skin.name, Depth = depth });
            return screen;
        }

        private static bool PointerIn(Rect screen)
        {
            var p = Input.mousePosition;
            return screen.Contains(new Vector2(p.x, Screen.height - p.y));
        }

        private static string Name(Texture texture, string text, GUIStyle style)
        {
            if (texture != null)
            {
                return texture.name;
            }
            // A button drawn with an empty text shows its style's background.
            return string.IsNullOrEmpty(text) && style?.normal.background != null ? style.normal.background.name : text;
        }

        /// <summary>True on the frame the pointer is released inside the rect.</summary>
        public static bool Button(Rect position, Texture image)
        {
            return Button(position, image, null, skin.button);
        }

        public static bool Button(Rect position, string text)
        {
            return Button(position, null, text, skin.button);
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return Button(position, null, text, style);
        }

        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            return Button(position, image, null, style);
        }

        private static bool Button(Rect position, Texture image, string text, GUIStyle style)
        {
            return PointerIn(Record("Button", position, Name(image, text, style))) && Input.GetMouseButtonUp(0);
        }

        /// <summary>True while the pointer is held inside the rect.</summary>
        public static bool RepeatButton(Rect position, Texture image)
        {
            return PointerIn(Record("RepeatButton", position, Name(image, null, null))) && Input.GetMouseButton(0);
        }

        public static void Label(Rect position, string text)
        {
            Record("Label", position, text);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            // The style is ignored here; Unity draws the label with it.
            Record("Label", position, text);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Record("Texture", position, Name(image, null, null));
        }

        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
        {
            // texCoords are ignored here; Unity draws only that part of the texture.
            Record("Texture", position, Name(image, null, null));
        }

        /// <summary>What follows is drawn relative to the group's corner.</summary>
        public static void BeginGroup(Rect position)
        {
            var offset = Groups.Count > 0 ? Groups.Peek() : Vector2.zero;
            Groups.Push(new Vector2(position.x + offset.x, position.y + offset.y));
        }

        public static void EndGroup()
        {
            Groups.Pop();
        }

        /// <summary>
        /// Does nothing here; Unity moves keyboard focus to the control with that name.
        /// </summary>
        public static void FocusControl(string name)
        {
        }
    }
}
