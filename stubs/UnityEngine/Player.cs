// Stand-in for the Unity engine (not Unity itself): the player loop that Unity runs. It keeps the
// scene's objects, sends the script messages by name, runs frames of a fixed length with their
// coroutines, Invoke timers and delayed Destroys, and loads the scenes that the host registered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the host program (the example) uses to register scenes and run frames.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Live = new List<Component>();
        internal static readonly List<string> Labels = new List<string>();
        internal static readonly List<string> Played = new List<string>();

        static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<Invoked> invokes = new List<Invoked>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static int building, pendingScene = -1;

        public static bool EditorMode;

        /// <summary>
        /// Whether a scene is being built: what is wired now stands for the scene's saved setup.
        /// </summary>
        internal static bool Building { get { return building > 0; } }

        public static bool QuitRequested { get; internal set; }
        public static int SceneIndex { get; private set; }
        public static string SceneName { get; private set; }

        class Invoked
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        public static void RegisterScene(int index, string name, Action build)
        {
            scenes[index] = new KeyValuePair<string, Action>(name, build);
        }

        /// <summary>
        /// Takes an object out of the scene so that it stands for a prefab asset: nothing finds it or
        /// sends it messages, and Instantiate makes live copies of it.
        /// </summary>
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.isAsset = true;
                Objects.Remove(t.gameObject);
                Live.RemoveAll(c => c.gameObject == t.gameObject);
            }
            return go;
        }

        /// <summary>
        /// Destroys everything, the kept objects too, and starts the clock again.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects.Where(o => o.transform.parent == null).ToList())
                DestroyNow(go);
            coroutines.Clear();
            destroys.Clear();
            invokes.Clear();
            loads.Clear();
            Labels.Clear();
            Played.Clear();
            pendingScene = -1;
            QuitRequested = false;
            Time.time = 0;
            Time.frameCount = 0;
            Input.Clear();
        }

        public static void LoadScene(int index)
        {
            KeyValuePair<string, Action> scene;
            if (!scenes.TryGetValue(index, out scene))
                throw new ArgumentException("Scene with build index " + index + " is not in the build");
            foreach (GameObject go in Objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList())
                DestroyNow(go);
            SceneIndex = index;
            SceneName = scene.Key;
            Debug.Log("Loading scene " + index + " \"" + scene.Key + "\"");
            building++;
            try
            {
                scene.Value();
            }
            finally
            {
                building--;
            }
            foreach (Component c in Live.ToList())
                if (!c.awoken)
                    Wake(c);
        }

        internal static void RequestLoad(int index) { pendingScene = index; }

        internal static void Register(GameObject go) { Objects.Add(go); }

        internal static void Added(Component c)
        {
            if (c.gameObject.isAsset)
                return;
            Live.Add(c);
            if (building == 0)
                Wake(c);
        }

        /// <summary>
        /// Brings the components of an object and its children in line with their active state:
        /// Awake the first time, OnEnable and OnDisable on each change.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            if (building > 0 || go.isAsset)
                return;
            foreach (Component c in go.GetComponentsInChildren<Component>(true).ToList())
                Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.destroyed)
                return;
            bool on = c.gameObject.activeInHierarchy;
            if (on && !c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            bool enabled = Active(c);
            if (enabled && !c.enableCalled)
            {
                c.enableCalled = true;
                Send(c, "OnEnable");
            }
            else if (!enabled && c.enableCalled)
            {
                c.enableCalled = false;
                Send(c, "OnDisable");
            }
        }

        static MethodInfo Find(Type type, string message)
        {
            string key = type.FullName + "." + message;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            return m;
        }

        /// <summary>
        /// Calls a message by name; an exception is logged and the game goes on, as in the engine.
        /// </summary>
        internal static void Send(Component c, string message)
        {
            MethodInfo m = Find(c.GetType(), message);
            if (m == null)
                return;
            try
            {
                var routine = m.Invoke(c, null) as IEnumerator;
                if (routine != null && c is MonoBehaviour)
                    StartCoroutine((MonoBehaviour)c, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>
        /// One frame: pending Starts, Updates, coroutines, Invoke timers, OnGUI, end-of-frame
        /// coroutines, then due Destroys and a requested scene load.
        /// </summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            // While a download runs, a frame takes its real time, so the request can finish.
            if (coroutines.Any(co => co.wait is WWW && !((WWW)co.wait).isDone))
                System.Threading.Thread.Sleep(33);
            foreach (Component c in Live.ToList())
                if (!c.started && c.awoken && Active(c))
                {
                    c.started = true;
                    Send(c, "Start");
                }
            SendAll("Update");
            RunCoroutines(false);
            foreach (Invoked i in invokes.Where(i => i.at <= Time.time + 1e-4f).ToList())
            {
                invokes.Remove(i);
                if (i.owner != null)
                    Send(i.owner, i.method);
            }
            Labels.Clear();
            SendAll("OnGUI");
            RunCoroutines(true);
            foreach (var d in destroys.Where(d => d.Value <= Time.time + 1e-4f).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
            foreach (AsyncOperation op in loads.ToList())
            {
                op.progress = Mathf.Min(op.progress + 0.1f, 0.9f);
                if (op.progress >= 0.9f && op.allowSceneActivation)
                {
                    loads.Remove(op);
                    pendingScene = op.sceneIndex;
                    op.progress = 1;
                    op.isDone = true;
                }
            }
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadScene(index);
            }
        }

        static void SendAll(string message)
        {
            foreach (Component c in Live.ToList())
                if (c.started && Active(c))
                    Send(c, message);
        }

        /// <summary>
        /// Live, on an object active in the hierarchy, and enabled where it can be disabled.
        /// </summary>
        internal static bool Active(Component c)
        {
            var b = c as Behaviour;
            return !c.destroyed && c.gameObject.activeInHierarchy && (b == null || b.enabled);
        }

        internal static AsyncOperation LoadAsync(int index)
        {
            var op = new AsyncOperation { sceneIndex = index };
            loads.Add(op);
            return op;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                var nested = top.Current as IEnumerator;
                if (nested != null)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = top.Current;
                co.frame = Time.frameCount;
                var seconds = co.wait as WaitForSeconds;
                if (seconds != null)
                    co.until = Time.time + seconds.seconds;
                return;
            }
            co.done = true;
        }

        static bool Ready(Coroutine co)
        {
            object w = co.wait;
            if (w == null)
                return Time.frameCount > co.frame;
            if (w is WaitForSeconds)
                return Time.time + 1e-4f >= co.until;
            if (w is AsyncOperation)
                return ((AsyncOperation)w).isDone;
            if (w is WWW)
                return ((WWW)w).isDone;
            if (w is Coroutine)
                return ((Coroutine)w).done;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy)
                    co.done = true;
                if (co.done || (co.wait is WaitForEndOfFrame) != endOfFrame || !Ready(co))
                    continue;
                Step(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new Invoked { owner = owner, method = method, at = Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && i.method == method);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null)
                destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            var go = obj as GameObject;
            var comp = obj as Component;
            if (comp != null && !(comp is Transform))
            {
                Gone(new List<Component> { comp });
                comp.gameObject.components.Remove(comp);
                return;
            }
            if (go == null)
            {
                obj.destroyed = true;
                return;
            }
            List<Component> all = go.GetComponentsInChildren<Component>(true).ToList();
            Gone(all);
            foreach (Component c in all)
            {
                c.gameObject.destroyed = true;
                Objects.Remove(c.gameObject);
            }
            go.transform.SetParent(null, false);
        }

        static void Gone(List<Component> all)
        {
            foreach (Component c in all.Where(c => c.enableCalled))
            {
                c.enableCalled = false;
                Send(c, "OnDisable");
            }
            foreach (Component c in all.Where(c => c.awoken))
                Send(c, "OnDestroy");
            foreach (Component c in all)
            {
                c.destroyed = true;
                Live.Remove(c);
            }
        }

        internal static void KeepOnLoad(Object obj)
        {
            GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
            while (go.transform.parent != null)
                go = go.transform.parent.gameObject;
            go.keepOnLoad = true;
        }

        /// <summary>
        /// Instantiate: copies the object with its children and components; references inside the
        /// copy to parts of the original point at the copy's parts.
        /// </summary>
        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original is Component ? ((Component)(Object)original).gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            building++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, null, map);
            }
            finally
            {
                building--;
            }
            copy.name = source.name + "(Clone)";
            if (position.HasValue)
                copy.transform.position = position.Value;
            if (rotation.HasValue)
                copy.transform.rotation = rotation.Value;
            foreach (Component c in map.Values.OfType<Component>())
                foreach (FieldInfo f in Fields(c.GetType()))
                {
                    var value = f.GetValue(c) as Object;
                    Object counterpart;
                    if (!ReferenceEquals(value, null) && map.TryGetValue(value, out counterpart))
                        f.SetValue(c, counterpart);
                }
            Refresh(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                foreach (FieldInfo f in Fields(c.GetType()))
                    f.SetValue(copy, f.GetValue(c));
                copy.Cloned();
                go.components.Add(copy);
                Added(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal float until;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal int sceneIndex;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation = true;
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/30 s, so each Frame moves Time.time on by 33.3 ms whatever time really
        /// passes; in Unity deltaTime is the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 30f; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        /// <summary>
        /// Only stored: every frame here lasts deltaTime, unlike Unity, where this sets the rate
        /// the player aims for.
        /// </summary>
        public static int targetFrameRate;
        public static bool isEditor { get { return Host.EditorMode; } }
        /// <summary>
        /// Always "1.0" here; in Unity it is the version set in the project's player settings.
        /// </summary>
        public static string version { get { return "1.0"; } }

        /// <summary>
        /// Where the game may write files: a folder in the temporary directory.
        /// </summary>
        public static string dataPath
        {
            get
            {
                // A folder under the system temp directory, created on each read; in Unity
                // dataPath is the game's own data folder.
                string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-data");
                System.IO.Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only logs and sets Host.QuitRequested, and frames go on until the host stops; in a Unity
        /// player the application closes.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Host.QuitRequested = true;
        }

        /// <summary>
        /// Only logs the address, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        /// <summary>
        /// Writes a blank PNG of the screen's size times superSize.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            // Written at once and blank; Unity saves the rendered frame.
            int scale = Math.Max(1, superSize);
            using (var bitmap = new System.Drawing.Bitmap(Screen.width * scale, Screen.height * scale))
                bitmap.Save(filename, System.Drawing.Imaging.ImageFormat.Png);
            Debug.Log("Screenshot: " + filename);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280x720, where Unity reports the real screen or window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class QualitySettings
    {
        /// <summary>
        /// These settings, like sleepTimeout, are only stored and change nothing here.
        /// </summary>
        public static int antiAliasing, vSyncCount;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
        /// <summary>
        /// Draws nothing, where Unity draws a line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// The load happens at the end of the frame, as in the engine.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { Host.RequestLoad(sceneBuildIndex); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Host.LoadAsync(sceneBuildIndex); }

        public static Scene GetActiveScene() { return new Scene { buildIndex = Host.SceneIndex, name = Host.SceneName }; }
    }
}
