// Stand-in for the Unity engine, which these machines lack: only the members the game's scripts
// call, plus Engine, the host's part (scenes, held keys, frames) that example/ and tests/ drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum KeyCode { Escape }
    public enum RuntimePlatform { Android }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public class HeaderAttribute : Attribute { public int order; public HeaderAttribute(string header) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color red { get { return new Color { r = 1, a = 1 }; } }
    }

    public static class Debug
    {
        /// <summary>
        /// Besides printing, each message is kept in Engine.Log, which the tests search; Unity has
        /// no such list.
        /// </summary>
        public static void Log(object message) { Engine.Log.Add(message.ToString()); Console.WriteLine("  > " + message); }
    }

    public static class Time { public static float timeScale = 1; }
    public static class AudioListener { public static bool pause; }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return Engine.HeldKeys.Contains(key); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary for the process, and only ints; Unity keeps
        /// PlayerPrefs on disk across runs.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue) { int v; return ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { ints[key] = value; }
    }

    public static class Application
    {
        /// <summary>
        /// Always Android here; Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static int targetFrameRate;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int loadedLevel { get { return Engine.loadedLevel; } }
        /// <summary>
        /// Quit only raises Engine.quit and logs; frames go on until the host checks the flag,
        /// whereas a Unity player closes.
        /// </summary>
        public static void Quit() { Engine.quit = true; Debug.Log("Application quit"); }
        public static void OpenURL(string url) { Debug.Log("Open URL " + url); }
        public static void LoadLevel(int index) { Engine.Load(index, null); }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation();
            Engine.Load(Engine.Scenes.First(s => s.Value.Item1 == name).Key, op);
            return op;
        }
    }

    public class AsyncOperation { public float progress; }
    public class WaitForSeconds { public readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

    public class Object
    {
        public string name;

        /// <summary>
        /// Only a GameObject original is handled here, and only its own components are copied, not
        /// its children; Unity copies the whole hierarchy.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject;
            var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var c in source.components) copy.components.Add(c.CopyTo(copy));
            return copy as T;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform = new Transform();
        public string tag = "Untagged";
        bool active = true;

        public GameObject(string name) { this.name = name; transform.gameObject = this; Engine.Objects.Add(this); }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public void SetActive(bool value) { active = value; }
        /// <summary>
        /// The transform is not in the components list, so GetComponent&lt;Transform&gt;() gives
        /// null here, unlike Unity, which returns the transform.
        /// </summary>
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        /// <summary>
        /// Awake waits for the next Engine.Step here; Unity runs it at once when the object is
        /// active.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this, name = name };
            components.Add(c);
            return c;
        }

        /// <summary>Calls the method on every script of this object, as Unity does for collisions and joints.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A script without the method is skipped silently; Unity's SendMessage by default logs
            // an error when nothing receives it.
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        internal Component CopyTo(GameObject owner)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            if (c is MonoBehaviour m) m.awoken = m.started = false;
            return c;
        }
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 position;
        public Quaternion rotation = new Quaternion(0, 0, 0, 1);

        public Vector3 forward
        {
            get { var q = rotation; return new Vector3(2 * (q.x * q.z + q.w * q.y), 2 * (q.y * q.z - q.w * q.x), 1 - 2 * (q.x * q.x + q.y * q.y)); }
        }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Position is one stored value with no parent space, so reparenting moves nothing and a
        /// child ignores its parent's position, unlike Unity's world and local positions.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }
    }

    public class Behaviour : Component { public bool enabled = true; }
    public class Collider : Component { public bool enabled = true; }
    public class MeshCollider : Collider { }
    public class Collision { public Transform transform; }
    public class AudioClip : Object { }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 force;
        public void AddForce(Vector3 f) { force = force + f; }
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName) { Debug.Log(name + " plays " + stateName); }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { Debug.Log("Sound " + clip.name); }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) { Engine.Resume(new Engine.Routine { owner = this, body = routine }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.Invokes.Add(new Engine.Repeat { owner = this, method = methodName, next = Engine.now + time, rate = repeatRate });
        }
        public void CancelInvoke() { Engine.Invokes.RemoveAll(i => i.owner == this); }
        public static void print(object message) { Debug.Log(message); }
    }

    /// <summary>
    /// The host's part: the loaded scene's objects, held keys, the scene list (build index to name and
    /// the method that builds it) and one frame step on scaled time.
    /// </summary>
    public static class Engine
    {
        public class Routine { public MonoBehaviour owner; public IEnumerator body; public double wake; public AsyncOperation wait; }
        public class Repeat { public MonoBehaviour owner; public string method; public double next; public float rate; }

        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static readonly List<string> Log = new List<string>();
        public static readonly HashSet<KeyCode> HeldKeys = new HashSet<KeyCode>();
        public static readonly Dictionary<int, Tuple<string, Action>> Scenes = new Dictionary<int, Tuple<string, Action>>();
        internal static readonly List<Routine> Routines = new List<Routine>();
        internal static readonly List<Repeat> Invokes = new List<Repeat>();
        public static int loadedLevel;
        public static bool quit;
        internal static double now;
        static int pending = -1;
        static AsyncOperation pendingOperation;

        internal static void Load(int index, AsyncOperation operation) { pending = index; pendingOperation = operation; }

        public static void Step(float deltaTime)
        {
            if (pending >= 0) LoadPending();
            var live = Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (var b in live.Where(b => !b.awoken)) { b.awoken = true; Call(b, "Awake"); }
            foreach (var b in live.Where(b => !b.started && b.enabled)) { b.started = true; Call(b, "Start"); }
            foreach (var b in live.Where(b => b.enabled)) Call(b, "Update");
            now += deltaTime * Time.timeScale;
            // A routine whose object is inactive only waits here and continues once the object is
            // active again; Unity stops coroutines on deactivation.
            foreach (var r in Routines.ToList())
                if (Routines.Contains(r) && r.owner.gameObject.activeInHierarchy && r.wake <= now && (r.wait == null || r.wait.progress >= 1)) Resume(r);
            foreach (var i in Invokes.ToList())
                if (Invokes.Contains(i) && i.owner.gameObject.activeInHierarchy && i.next <= now) { i.next += i.rate; Call(i.owner, i.method); }
        }

        static void LoadPending()
        {
            // An asynchronous load reports 0.9 for one frame before the scene activates, as Unity's does.
            if (pendingOperation != null && pendingOperation.progress < 0.9f) { pendingOperation.progress = 0.9f; return; }
            Objects.Clear();
            Routines.Clear();
            Invokes.Clear();
            loadedLevel = pending;
            pending = -1;
            Scenes[loadedLevel].Item2();
            if (pendingOperation != null) pendingOperation.progress = 1;
        }

        internal static void Resume(Routine r)
        {
            Routines.Remove(r);
            if (!r.body.MoveNext()) return;
            var wait = r.body.Current as WaitForSeconds;
            r.wake = now + (wait != null ? wait.seconds : 0);
            r.wait = r.body.Current as AsyncOperation;
            Routines.Add(r);
        }

        /// <summary>Calls a script's method by name, public or not, as Unity's messages do.</summary>
        internal static void Call(object target, string methodName, params object[] args)
        {
            var m = target.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (m != null) m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text; public Color color; }
    public class Slider : Behaviour { public float value; }
    public class Button : Behaviour { public bool interactable = true; }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public int buildIndex; }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.Load(sceneBuildIndex, null); }
        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.loadedLevel }; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { bool authenticated { get; } void Authenticate(Action<bool> callback); }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        public static ISocialPlatform Active;
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
    }
}
