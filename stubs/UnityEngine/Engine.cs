// Stand-in for the Unity player loop, part of the plain Unity engine stand-in in stubs/: scenes,
// frames, messages, coroutines, Invoke, input, time, saved values and the log. Engine is what the
// start (host/) drives; the rest carries Unity's names with only the members this project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The engine's own loop: scenes registered by name with the code that builds them, assets,
    /// and one frame of 1/60 s at a time.
    /// </summary>
    public static class Engine
    {
        internal static List<Component> all = new List<Component>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<(MonoBehaviour owner, string name, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static bool holdAwake, buildingAsset;
        internal static string sceneName = "", pendingScene;
        internal static int frameCount;

        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static HashSet<(BoxCollider, Rigidbody)> inside = new HashSet<(BoxCollider, Rigidbody)>();
        static Vector2 pressPosition;
        static bool dragging;

        public static void AddScene(string name, Action build) => scenes[name] = build;

        /// <summary>
        /// Builds an asset for Resources.Load: it is in no scene, does not run and is never unloaded.
        /// </summary>
        public static void AddAsset(string name, Func<Object> build)
        {
            buildingAsset = true;
            assets[name] = build();
            buildingAsset = false;
        }

        /// <summary>
        /// The root objects of the loaded scenes, in creation order.
        /// </summary>
        public static IEnumerable<GameObject> roots => all.Where(c => c is Transform t && t.parent == null && c).Select(c => c.gameObject).ToList();

        /// <summary>
        /// Runs one frame with at most one finger and a key held; a tap on the screen is handled
        /// where the EventSystem handles it, after Start and before Update.
        /// </summary>
        public static void Frame(Touch? touch = null, KeyCode? key = null, Action tap = null)
        {
            frameCount++;
            Input.touch = touch;
            Input.keys = key is KeyCode held ? new HashSet<KeyCode> { held } : new HashSet<KeyCode>();
            Time.unscaledTime += 1f / 60f;
            // Every frame lasts exactly 1/60 s of unscaled time here, however long it takes to
            // run; Unity measures the real time between frames.
            Time.deltaTime = Time.timeScale / 60f;
            Time.time += Time.deltaTime;

            Physics();
            ForEachBehaviour(b => { if (!b.started) { b.started = true; Send(b, "Start"); } });
            SendDrag(touch);
            tap?.Invoke();
            ForEachBehaviour(b => Send(b, "Update"));
            foreach (Routine r in routines.ToList())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy)
                    r.stopped = true;
                else if (!r.stopped && r.Ready())
                    Resume(r);
            }
            routines.RemoveAll(r => r.stopped);
            foreach (var call in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(call);
                if (call.owner)
                    Send(call.owner, call.name);
            }
            ForEachBehaviour(b => Send(b, "LateUpdate"));

            foreach (AsyncOperation op in loads.ToList())
            {
                op.frames++;
                op.progress = op.frames >= 3 ? 0.9f : op.frames * 0.3f;
                if (op.frames >= 3 && op.allowSceneActivation)
                    pendingScene = op.scene;
            }
            foreach (Object o in destroyQueue.ToList())
                Remove(o);
            destroyQueue.Clear();
            if (pendingScene != null)
                Load();
            Input.lastKeys = Input.keys;
        }

        static void Load()
        {
            foreach (GameObject root in roots.Where(r => !r.kept))
                Remove(root);
            loads.Clear();
            inside.Clear();
            sceneName = pendingScene;
            pendingScene = null;
            holdAwake = true;
            scenes[sceneName]();
            holdAwake = false;
            foreach (Component c in all.ToList())
            {
                if (c && !c.awoken && c.gameObject.activeInHierarchy)
                    Awake(c);
            }
        }

        static void Remove(Object o)
        {
            if (o is GameObject go)
            {
                go.transform.SetParent(null);
                foreach (Transform t in go.transform.Tree())
                {
                    t.gameObject.destroyed = true;
                    t.gameObject.components.ForEach(c => c.destroyed = true);
                }
            }
            o.destroyed = true;
            all.RemoveAll(c => c.destroyed);
        }

        static IEnumerable<Transform> Tree(this Transform t) => new[] { t }.Concat(t.children.SelectMany(c => c.Tree()));

        internal static void AwakeTree(GameObject root)
        {
            if (holdAwake || root.asset)
                return;
            var tree = new HashSet<Transform>(root.transform.Tree());
            foreach (Component c in all.ToList())
            {
                if (c && !c.awoken && tree.Contains(c.transform) && c.gameObject.activeInHierarchy)
                    Awake(c);
            }
        }

        internal static void Awake(Component c)
        {
            c.awoken = true;
            if (c is MonoBehaviour b)
                Send(b, "Awake");
        }

        /// <summary>
        /// Gives the empty values that Unity's serializer gives a component in a scene.
        /// </summary>
        internal static void Serialize(Component c)
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(c) != null)
                        continue;
                    if (f.FieldType == typeof(string))
                        f.SetValue(c, "");
                    else if (f.FieldType.IsArray)
                        f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                        f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
            }
        }

        static void ForEachBehaviour(Action<MonoBehaviour> action)
        {
            foreach (Component c in all.ToList())
            {
                if (c is MonoBehaviour b && b && b.enabled && b.awoken && b.gameObject.activeInHierarchy)
                    action(b);
            }
        }

        /// <summary>
        /// Calls a method of the behaviour by name, private ones and those of base classes too; an
        /// exception is logged and the loop goes on.
        /// </summary>
        internal static object Send(MonoBehaviour b, string method, object arg = null)
        {
            int count = arg == null ? 0 : 1;
            for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == count);
                if (m == null)
                    continue;
                try
                {
                    return m.Invoke(b, count == 0 ? null : new[] { arg });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                    return null;
                }
            }
            return null;
        }

        internal static void StartRoutine(MonoBehaviour owner, string name, object arg)
        {
            if (Send(owner, name, arg) is IEnumerator e)
            {
                var r = new Routine { owner = owner, name = name, body = e };
                routines.Add(r);
                Resume(r);
            }
        }

        static void Resume(Routine r)
        {
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            r.stopped |= !more;
            r.wait = r.body.Current;
            r.frame = frameCount;
            r.until = r.wait is WaitForSeconds w ? Time.time + w.seconds : r.wait is WaitForSecondsRealtime rt ? Time.unscaledTime + rt.seconds : 0;
        }

        static void Physics()
        {
            foreach (Rigidbody body in all.OfType<Rigidbody>().ToList())
            {
                if (!body.isKinematic && body.gameObject.activeInHierarchy)
                    body.transform.position += body.velocity * Time.deltaTime;
            }
            foreach (BoxCollider box in all.OfType<BoxCollider>().Where(b => b.isTrigger).ToList())
            {
                foreach (Rigidbody body in all.OfType<Rigidbody>().ToList())
                {
                    // A body counts as inside when its transform position lies in the box, and
                    // only OnTriggerEnter is sent, to the trigger's own behaviours. Unity tests
                    // the colliders' overlap, also sends OnTriggerStay and OnTriggerExit, and
                    // tells the other object too.
                    bool now = box && box.gameObject.activeInHierarchy && body.gameObject.activeInHierarchy && box.Contains(body.transform.position);
                    if (now && inside.Add((box, body)))
                    {
                        foreach (MonoBehaviour b in box.gameObject.components.OfType<MonoBehaviour>().ToList())
                            Send(b, "OnTriggerEnter", body.GetComponent<Collider>());
                    }
                    else if (!now)
                        inside.Remove((box, body));
                }
            }
        }

        /// <summary>
        /// Sends the finger to the drag handlers as the EventSystem does: the first move of a press
        /// begins the drag where the finger went down.
        /// </summary>
        static void SendDrag(Touch? touch)
        {
            if (touch is not Touch t)
                return;
            if (t.phase == TouchPhase.Began)
            {
                pressPosition = t.position;
                dragging = false;
            }
            else if (t.phase == TouchPhase.Moved)
            {
                if (!dragging)
                    ForEachHandler<IBeginDragHandler>(h => h.OnBeginDrag(new PointerEventData { position = pressPosition }));
                dragging = true;
                ForEachHandler<IDragHandler>(h => h.OnDrag(new PointerEventData { position = t.position }));
            }
            else if (t.phase == TouchPhase.Ended && dragging)
            {
                dragging = false;
                ForEachHandler<IEndDragHandler>(h => h.OnEndDrag(new PointerEventData { position = t.position }));
            }
        }

        static void ForEachHandler<T>(Action<T> action)
        {
            ForEachBehaviour(b =>
            {
                if (b is T handler)
                {
                    try
                    {
                        action(handler);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            });
        }
    }

    class Routine
    {
        public MonoBehaviour owner;
        public string name;
        public IEnumerator body;
        public object wait;
        public float until;
        public int frame;
        public bool stopped;

        public bool Ready()
        {
            switch (wait)
            {
                case WaitForSeconds _:
                    return Time.time >= until;
                case WaitForSecondsRealtime _:
                    return Time.unscaledTime >= until;
                case WaitUntil w:
                    try
                    {
                        return w.predicate();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        return false;
                    }
                default:
                    return Engine.frameCount > frame;
            }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime
    {
        internal float seconds;
        public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
    }

    public class WaitUntil
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    public class AsyncOperation
    {
        internal string scene;
        internal int frames;

        /// <summary>
        /// Rises over three frames and holds at exactly 0.9 until activation is allowed.
        /// </summary>
        public float progress { get; internal set; }
        public bool allowSceneActivation;
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        A,
        D,
        Escape
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        internal static Touch? touch;
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();

        public static int touchCount => touch.HasValue ? 1 : 0;
        /// <summary>
        /// The index is ignored, since this stub holds at most one finger. With no finger, reading
        /// touch.Value throws InvalidOperationException.
        /// </summary>
        public static Touch GetTouch(int index) => touch.Value;
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && lastKeys.Contains(key);
    }

    public enum LogType
    {
        Log,
        Warning,
        Exception
    }

    /// <summary>
    /// Writes to standard error, the player's log, so standard output is left to the start.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Write(message, "", LogType.Log);
        public static void LogWarning(object message) => Write(message, "", LogType.Warning);
        public static void LogException(Exception e) => Write(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception);

        static void Write(object message, string stackTrace, LogType type)
        {
            Console.Error.WriteLine(type + ": " + message);
            Application.logMessageReceived?.Invoke(message + "", stackTrace, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static LogCallback logMessageReceived;
        public static int targetFrameRate;

        /// <summary>
        /// Set by Quit; the start's loop ends on it.
        /// </summary>
        public static bool quitting;

        /// <summary>
        /// Only logs the address here; Unity passes it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
        public static void Quit() => quitting = true;
    }

    public static class Screen
    {
        public static int width, height;
    }

    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance) => Engine.assets.TryGetValue(path, out Object o) && systemTypeInstance.IsInstanceOfType(o) ? o : null;
    }

    /// <summary>
    /// Saved values, kept in a plain file beside the program so that progress outlives a run.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out int v) ? v : defaultValue;
        /// <summary>
        /// Values stay in memory until Save is called; Unity also writes them when the application
        /// quits.
        /// </summary>
        public static void SetInt(string key, int value) => Values[key] = value;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void Save() => File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.sceneName };

        /// <summary>
        /// Loads at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { scene = sceneName };
            Engine.loads.Add(op);
            return op;
        }
    }
}
