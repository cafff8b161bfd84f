// Stand-in for the Unity engine (namespace UnityEngine): only what src/ calls, plus the player
// loop (Engine) that the example uses to host the scenes. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The player loop: loads scenes by name, runs Start, Update and coroutines frame by frame.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// The build settings: scene name to the code that builds it.
        /// </summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Scripts = new List<MonoBehaviour>();
        static readonly List<(IEnumerator routine, float at)> Routines = new List<(IEnumerator, float)>();
        internal static string pendingScene;

        public static void Load(string scene)
        {
            Objects.Clear();
            Scripts.Clear();
            Routines.Clear();
            Scenes[scene]();
            foreach (MonoBehaviour script in Scripts.ToArray())
                script.Call("Start");
        }

        /// <summary>
        /// One frame; key and click say whether a key or the left mouse button goes down in it.
        /// </summary>
        public static void Frame(float deltaTime, bool key = false, bool click = false)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.anyKeyDown = key;
            Input.mouseDown = click;

            foreach (MonoBehaviour script in Scripts.ToArray())
                if (script.gameObject.activeInHierarchy)
                    script.Call("Update");

            foreach (var due in Routines.ToArray())
                if (due.at <= Time.time && Routines.Remove(due))
                    Run(due.routine);

            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                Load(scene);
            }
        }

        /// <summary>
        /// Runs a coroutine to its next yield and schedules where it resumes.
        /// </summary>
        internal static void Run(IEnumerator routine)
        {
            if (routine.MoveNext())
                Routines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
        }
    }

    public class GameObject
    {
        public string name;
        public bool activeSelf = true;
        public readonly Transform transform;
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.Objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour script)
                Engine.Scripts.Add(script);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component component in components)
                if (component is T found)
                    return found;
            return null;
        }

        /// <summary>
        /// The first object of the loaded scene with this name that is active in the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.Objects.Find(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Calls the script's own method of that name, private or not, where it has one.
        /// </summary>
        internal object Call(string method)
        {
            return GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?
                .Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        public void StartCoroutine(string methodName) { Engine.Run((IEnumerator)Call(methodName)); }
    }

    public class Transform : Component, IEnumerable
    {
        public Transform parent;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 eulerAngles;

        public void SetParent(Transform newParent)
        {
            parent = newParent;
            newParent.children.Add(this);
        }

        public Transform FindChild(string name) { return children.Find(c => c.gameObject.name == name); }

        public Transform GetChild(int index) { return children[index]; }

        public IEnumerator GetEnumerator() { return children.GetEnumerator(); }

        public void Rotate(Vector3 eulers) { eulerAngles += eulers; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }

    /// <summary>
    /// The speaker: a played sound shows as its object's name in Played until the host clears it.
    /// </summary>
    public class AudioSource : Component
    {
        public static readonly List<string> Played = new List<string>();

        public void Play() { Played.Add(gameObject.name); }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Application
    {
        /// <summary>
        /// Replaces the loaded scene at the end of the frame.
        /// </summary>
        public static void LoadLevel(string name) { Engine.pendingScene = name; }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public static class Input
    {
        public static bool anyKeyDown;
        internal static bool mouseDown;

        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// max is excluded.
        /// </summary>
        public static int Range(int min, int max) { return random.Next(min, max); }

        /// <summary>
        /// max is included.
        /// </summary>
        public static float Range(float min, float max) { return min + random.Next(int.MaxValue) / (float)(int.MaxValue - 1) * (max - min); }
    }

    public static class Mathf
    {
        public static int Min(int a, int b) { return Math.Min(a, b); }

        public static int FloorToInt(float f) { return (int)Math.Floor(f); }

        public static float Repeat(float t, float length) { return Math.Clamp(t - (float)Math.Floor(t / length) * length, 0f, length); }
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    }
}
