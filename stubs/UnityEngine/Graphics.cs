// Stand-in for Unity's UnityEngine: Graphics, GL and RenderSettings, recording each draw as a screen rectangle.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class Drawn
    {
        internal Camera camera;

        public string kind;
        public Rect rect;
        public Color color;
        public string text;

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1:0.#} {2:0.#} {3:0.#} {4:0.#} {5} {6}",
                kind, rect.x, rect.y, rect.width, rect.height, color, text);
        }
    }

    public static class Graphics
    {
        internal static Material pass;

        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera)
        {
            // A null camera falls back to the main camera only here, whereas Unity draws the mesh
            // in every camera; the layer argument is ignored.
            record(camera ?? Camera.main, "mesh", mesh.points.Select(matrix.MultiplyPoint3x4), material, false);
        }

        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix)
        {
            record(Engine.current ?? Camera.main, "mesh", mesh.points.Select(matrix.MultiplyPoint3x4), pass, true);
        }

        internal static void record(Camera camera, string kind, IEnumerable<Vector3> points, Material material, bool now)
        {
            Vector3[] screen = points.Select(p => camera.WorldToScreenPoint(p)).ToArray();
            if (screen.Length == 0)
                return;
            float x = screen.Min(p => p.x), y = screen.Min(p => p.y);
            Texture t = material.mainTexture;
            Drawn d = new Drawn { camera = camera, kind = kind, color = material.color,
                rect = new Rect(x, y, screen.Max(p => p.x) - x, screen.Max(p => p.y) - y),
                text = t == null ? "" : (t.name + " " + t.width + "x" + t.height).Trim() };
            if (now)
                Engine.show(d);
            else
                Engine.queued.Add(d);
        }
    }

    public static class GL
    {
        public const int LINES = 1;
        public const int TRIANGLES = 4;

        static int mode;
        static List<Vector3> points = new List<Vector3>();

        public static void Begin(int mode)
        {
            GL.mode = mode;
            points.Clear();
        }

        public static void Vertex3(float x, float y, float z)
        {
            points.Add(new Vector3(x, y, z));
        }

        public static void End()
        {
            Graphics.record(Engine.current ?? Camera.main, mode == LINES ? "lines" : "triangles", points, Graphics.pass, true);
        }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
    }
}
