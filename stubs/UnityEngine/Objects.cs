// Stand-in for Unity's UnityEngine: objects, game objects, components, cameras and audio sources.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; } = "";

        /// <summary>
        /// Destroy removes the object at once here, unlike Unity, which delays destruction until
        /// after the current frame's update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.destroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.destroy(obj);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            Engine.destroy(obj);
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
        }

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; } = new Transform();
        public Camera camera { get { return GetComponent<Camera>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            Engine.add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)components.Find(c => c is T);
        }
    }

    public class Transform
    {
        public Vector3 position { get; set; }
    }

    public class Component : Object
    {
        internal bool alive;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public AudioSource audio { get { return gameObject.audio; } }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public static void print(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class Camera : Component
    {
        internal List<Drawn> drawn = new List<Drawn>();

        public static Camera main { get { return Engine.mainCamera(); } }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float far { get; set; } = 1000;
        public float depth { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float scale = Screen.height / (2 * orthographicSize);
            // The mapping is always orthographic here, whatever the orthographic flag says,
            // whereas Unity projects with perspective when that flag is false.
            return new Vector3((p.x - c.x) * scale + Screen.width / 2f, (p.y - c.y) * scale + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float scale = Screen.height / (2 * orthographicSize);
            return new Vector3((p.x - Screen.width / 2f) / scale + c.x, (p.y - Screen.height / 2f) / scale + c.y, p.z + c.z);
        }
    }

    public class AudioClip : Object
    {
        public bool isReadyToPlay { get { return true; } }
    }

    public class AudioSource : Component
    {
        float started;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        /// <summary>
        /// Playback never ends by itself here: isPlaying stays true and time keeps growing until
        /// Stop, while Unity clears isPlaying when a non-looping clip finishes.
        /// </summary>
        public bool isPlaying { get; private set; }
        public float time { get { return isPlaying ? Time.time - started : 0; } }
        public float dopplerLevel { get; set; } = 1;
        public float minDistance { get; set; } = 1;
        public float maxDistance { get; set; } = 500;
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
        public bool ignoreListenerVolume { get; set; }

        public void Play()
        {
            Console.WriteLine("Play: " + clip.name);
            isPlaying = true;
            started = Time.time;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
