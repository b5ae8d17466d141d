// Stand-in for Unity's IMGUI: GUI, GUISkin, GUIStyle, GUIStyleState and GUIContent, answering from the frame's input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static Vector2 offset;

        public static GUISkin skin { get; } = new GUISkin();

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            record("window", clientRect, text);
            Vector2 old = offset;
            offset = new Vector2(old.x + clientRect.x, old.y + clientRect.y);
            try
            {
                func(id);
            }
            finally
            {
                offset = old;
            }
            return clientRect;
        }

        public static void Label(Rect position, string text)
        {
            record("label", position, text);
        }

        public static bool Button(Rect position, string text)
        {
            Rect r = record("button", position, text);
            Vector3 m = Input.mousePosition;
            return Input.GetKeyUp(KeyCode.Mouse0) && r.Contains(new Vector2(m.x, Screen.height - m.y));
        }

        public static string TextField(Rect position, string text)
        {
            // Every text field drawn in a frame receives all of that frame's typed text here,
            // unlike Unity, where only the field with keyboard focus does.
            text += Input.typed;
            record("field", position, text);
            return text;
        }

        public static string TextArea(Rect position, string text)
        {
            return TextField(position, text);
        }

        static Rect record(string kind, Rect r, string text)
        {
            Drawn d = new Drawn { kind = kind, rect = new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height),
                color = skin.GetStyle("Label").normal.textColor, text = "\"" + text + "\"" };
            Engine.gui.Add(d);
            return d.rect;
        }
    }

    public class GUIContent
    {
        public GUIContent(string text)
        {
            this.text = text;
        }

        public string text { get; set; }
    }

    public class GUISkin
    {
        Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

        public GUIStyle GetStyle(string styleName)
        {
            if (!styles.ContainsKey(styleName))
                styles[styleName] = new GUIStyle();
            return styles[styleName];
        }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.white;
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();

        public float CalcHeight(GUIContent content, float width)
        {
            // Height assumes 8-pixel characters and 16-pixel lines here, unlike Unity, which
            // measures with the style's font.
            int perLine = Math.Max(1, (int)(width / 8));
            int lines = 0;
            foreach (string line in content.text.Split('\n'))
                lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
            return lines * 16;
        }
    }
}
