// Stand-in for Unity's player loop and its UnityEngine statics: Time, Screen, Input, Application, SystemInfo and enums.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Engine
    {
        static List<Component> live = new List<Component>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static List<Drawn> queued = new List<Drawn>();
        internal static List<Drawn> screenDraws = new List<Drawn>();
        internal static Camera current;

        public static List<Drawn> gui { get; } = new List<Drawn>();
        public static bool quit { get; internal set; }

        public static void reset()
        {
            live.Clear();
            queued.Clear();
            screenDraws.Clear();
            gui.Clear();
            current = null;
            quit = false;
            Graphics.pass = null;
            Input.clear();
            Input.mousePosition = Vector3.zero;
            Time.time = 0;
            Time.frameCount = 0;
        }

        public static void mouse(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
        }

        public static void key(KeyCode key, bool down)
        {
            (down ? Input.downs : Input.ups).Add(key);
        }

        public static void type(string text)
        {
            Input.typed += text;
        }

        public static List<Camera> cameras()
        {
            return live.OfType<Camera>().OrderBy(c => c.depth).ToList();
        }

        public static List<Drawn> draws(Camera camera)
        {
            return camera.drawn;
        }

        public static void frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            MonoBehaviour[] all = behaviours();
            foreach (MonoBehaviour b in all)
                if (b.alive && !b.started)
                {
                    b.started = true;
                    send(b, "Start");
                }
            foreach (MonoBehaviour b in all)
                if (b.alive)
                    send(b, "Update");
            screenDraws.Clear();
            foreach (Camera camera in cameras())
            {
                camera.drawn.Clear();
                current = camera;
                foreach (Drawn d in queued)
                    if (d.camera == camera)
                        show(d);
                foreach (MonoBehaviour b in behaviours())
                    if (b.alive && b.gameObject == camera.gameObject)
                        send(b, "OnPostRender");
            }
            current = null;
            queued.Clear();
            gui.Clear();
            // Each live behaviour gets OnGUI once per frame here, unlike Unity, which calls it at
            // least twice a frame, for layout and for repaint, and once more per input event.
            foreach (MonoBehaviour b in behaviours())
                if (b.alive)
                    send(b, "OnGUI");
            Input.clear();
        }

        public static void sendPause(bool pause)
        {
            foreach (MonoBehaviour b in behaviours())
                if (b.alive)
                    send(b, "OnApplicationPause", pause);
        }

        public static void sendQuit()
        {
            foreach (MonoBehaviour b in behaviours())
                if (b.alive)
                    send(b, "OnApplicationQuit");
        }

        public static string screen()
        {
            StringBuilder s = new StringBuilder("frame " + Time.frameCount + "\n");
            foreach (Camera camera in cameras())
            {
                s.Append("camera " + camera.gameObject.name + " depth " + camera.depth + ": " + camera.drawn.Count + " draws\n");
                foreach (Drawn d in camera.drawn)
                    s.Append("  " + d + "\n");
            }
            s.Append("gui: " + gui.Count + "\n");
            foreach (Drawn d in gui)
                s.Append("  " + d + "\n");
            return s.ToString();
        }

        internal static void show(Drawn d)
        {
            d.camera.drawn.Add(d);
            screenDraws.Add(d);
        }

        internal static void add(Component component)
        {
            component.alive = true;
            live.Add(component);
            if (component is MonoBehaviour)
                send((MonoBehaviour)component, "Awake");
        }

        internal static void destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            List<Component> gone = go != null ? go.components.ToList() : live.Where(c => c == obj).ToList();
            foreach (Component c in gone)
            {
                c.alive = false;
                live.Remove(c);
                c.gameObject.components.Remove(c);
            }
        }

        internal static Camera mainCamera()
        {
            return (Camera)live.Find(c => c is Camera && c.gameObject.tag == "MainCamera");
        }

        static MonoBehaviour[] behaviours()
        {
            return live.OfType<MonoBehaviour>().ToArray();
        }

        static void send(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m;
            if (!methods.TryGetValue((b.GetType(), name), out m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                methods[(b.GetType(), name)] = m;
            }
            try
            {
                m?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame advances time by a fixed 1/30 second here, unlike Unity, where deltaTime is
        /// the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 30; } }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size can be set here and starts from fixed defaults, while Unity exposes width
        /// and height as read-only values of the actual display.
        /// </summary>
        public static int width { get; set; } = 768;
        public static int height { get; set; } = 1024;
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> downs = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> ups = new HashSet<KeyCode>();
        internal static string typed = "";

        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// No touches are ever reported in this stub, whereas Unity returns the touches active on a
        /// touch device.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }

        public static bool GetKeyDown(KeyCode key)
        {
            return downs.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return ups.Contains(key);
        }

        internal static void clear()
        {
            downs.Clear();
            ups.Clear();
            typed = "";
        }
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.OSXEditor;
        public static string dataPath { get; set; }
        public static string persistentDataPath { get; set; }

        public static void OpenURL(string url)
        {
            // OpenURL only prints the address here; Unity opens it on the platform.
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("Quit");
            Engine.quit = true;
        }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
        /// <summary>
        /// The graphics values below are fixed zeros, false or "none" in this stub, unlike Unity,
        /// which reports the actual device.
        /// </summary>
        public static int graphicsMemorySize { get { return 0; } }
        public static string graphicsDeviceName { get { return "none"; } }
        public static string graphicsDeviceVendor { get { return "none"; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "none"; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static int graphicsPixelFillrate { get { return 0; } }
        public static bool supportsShadows { get { return false; } }
        public static bool supportsRenderTextures { get { return false; } }
        public static bool supportsImageEffects { get { return false; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return RuntimeInformation.OSArchitecture.ToString(); } }
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
        }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Color = 2, Depth = 3, Nothing = 4 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, Android }

    public enum TextureFormat { ARGB32 = 5 }

    public enum TextureWrapMode { Repeat, Clamp }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }

    /// <summary>
    /// Members here are numbered in sequence from zero, so their integer values differ from
    /// Unity's, where for example Backspace is 8 and letter keys use lowercase ASCII codes.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete, UpArrow, DownArrow, RightArrow, LeftArrow, Home, End, PageUp, PageDown,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, Menu, Mouse0, Mouse1, Mouse2
    }
}
