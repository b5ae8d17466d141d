// Stand-in for Unity's UnityEngine: textures, meshes, materials, shaders, text assets, Resources and WWW.
using System;
using System.IO;
using StbImageSharp;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        /// <summary>
        /// The format and mipmap arguments are ignored in this stub.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            resize(width, height);
        }

        void resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color[w * h];
        }

        public Color GetPixel(int x, int y)
        {
            // Nothing is clamped or wrapped here, so coordinates outside the texture can throw,
            // while Unity clamps or repeats them according to wrap mode.
            return pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel)
        {
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(colors, j * blockWidth, pixels, (y + j) * width + x, blockWidth);
        }

        /// <summary>
        /// Apply does nothing here, unlike Unity, which uploads the pixels to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }

        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            resize(image.Width, image.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f);
                }
            return true;
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            // Builds pixels from the recorded screen draws blended over the camera background,
            // rather than reading real rendered output.
            Color back = Camera.main.backgroundColor;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                {
                    Vector2 p = new Vector2(source.x + i + 0.5f, source.y + j + 0.5f);
                    Color c = back;
                    foreach (Drawn d in Engine.screenDraws)
                        if (d.rect.Contains(p))
                            c = new Color(d.color.r * d.color.a + c.r * (1 - d.color.a), d.color.g * d.color.a + c.g * (1 - d.color.a),
                                d.color.b * d.color.a + c.b * (1 - d.color.a), 1);
                    SetPixel(destX + i, destY + j, c);
                }
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte[] bytes { get; }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        int[] tris = new int[0];

        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
        public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); RecalculateBounds(); } }
        public Bounds bounds { get; private set; }

        internal Vector3[] points { get { return verts; } }

        public void Clear()
        {
            verts = new Vector3[0];
            uvs = new Vector2[0];
            tris = new int[0];
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            Vector3 min = verts.Length > 0 ? verts[0] : Vector3.zero;
            Vector3 max = min;
            foreach (Vector3 v in verts)
            {
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
            bounds = new Bounds { min = min, max = max };
        }

        public void RecalculateNormals()
        {
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader, while Unity returns null for a name it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(string contents)
        {
            shader = new Shader { name = contents.Split('"')[1] };
        }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }

        public bool SetPass(int pass)
        {
            Graphics.pass = this;
            return true;
        }
    }

    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Array.Find(Directory.GetFiles(dir, Path.GetFileName(path) + ".*"), f => !f.EndsWith(".meta")) : null;
            if (file == null)
                return null;
            Object asset;
            // Any type other than Texture2D is loaded as a TextAsset here.
            if (systemTypeInstance == typeof(Texture2D))
            {
                Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                texture.LoadImage(File.ReadAllBytes(file));
                asset = texture;
            }
            else
                asset = new TextAsset(File.ReadAllBytes(file));
            asset.name = Path.GetFileName(path);
            return asset;
        }

        public static void UnloadUnusedAssets()
        {
        }
    }

    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(path))
                bytes = File.ReadAllBytes(path);
            else
                error = "Couldn't open file " + path;
        }

        public string url { get; }
        public byte[] bytes { get; }
        public string error { get; }
        /// <summary>
        /// Loading happens in the constructor here, so isDone is always true and progress is always
        /// 1.
        /// </summary>
        public bool isDone { get { return true; } }
        public float progress { get { return 1; } }
        public AudioClip audioClip { get { return error == null ? new AudioClip { name = Path.GetFileName(url) } : null; } }

        public void Dispose()
        {
        }
    }
}
