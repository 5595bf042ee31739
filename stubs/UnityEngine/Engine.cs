// Stand-in for the engine's player loop (UnityEngine): lifecycle messages, frames and fixed steps,
// coroutines, Invoke, deferred Destroy, scene loading, and the Time, Application and SceneManager
// values. The host (example/ and tests/) drives it through Engine; the game's code never does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Queue<(int index, AsyncOperation op)> pendingLoads = new Queue<(int, AsyncOperation)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static List<GameObject> built;
        static float fixedAccumulator;

        public static bool Building => built != null;
        public static int ActiveSceneIndex { get; private set; } = -1;
        public static IEnumerable<GameObject> GameObjects => gameObjects.Where(g => !g.destroyed).ToList();

        /// <summary>Forgets every object, scene builder, timer and device: a new, empty world.</summary>
        public static void Reset()
        {
            gameObjects.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            pendingLoads.Clear();
            built = null;
            fixedAccumulator = 0;
            ActiveSceneIndex = -1;
            Time.Reset();
            Physics.Reset();
            Application.quitRequested = false;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            QualitySettings.level = 0;
            EventSystems.EventSystem.current = null;
            InputSystem.InputSystem.Reset();
        }

        public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        /// <summary>Loads a scene at once: every object not kept across loads goes, then the builder runs.</summary>
        public static void LoadScene(int buildIndex)
        {
            ProcessDestroyQueue();
            foreach (GameObject go in gameObjects.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
            built = new List<GameObject>();
            ActiveSceneIndex = buildIndex;
            try
            {
                scenes[buildIndex]();
            }
            finally
            {
                var created = built;
                built = null;
                foreach (GameObject go in created)
                    if (go.activeInHierarchy) AwakeObject(go);
            }
        }

        internal static AsyncOperation RequestLoad(int buildIndex)
        {
            var op = new AsyncOperation();
            pendingLoads.Enqueue((buildIndex, op));
            return op;
        }

        /// <summary>Runs the loop for the given seconds of frames (60 a second).</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !Application.quitRequested; i++) Frame();
        }

        /// <summary>One frame: pending Starts, fixed steps with physics, Update, coroutines, Invoke, then destroys and loads.</summary>
        public static void Frame()
        {
            RunPendingStarts();
            fixedAccumulator += FrameTime * Time.timeScale;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                ForEach("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                AdvanceCoroutines(true);
                Time.inFixedStep = false;
            }
            Time.frameDeltaTime = FrameTime * Time.timeScale;
            Time.time += Time.frameDeltaTime;
            // This is always the unscaled frame time, unlike Unity, where smoothDeltaTime smooths
            // the scaled deltaTime and so follows timeScale down to zero.
            Time.smoothDeltaTime = FrameTime;
            RunPendingStarts();
            ForEach("Update");
            AdvanceCoroutines(false);
            RunInvokes();
            ForEach("LateUpdate");
            ProcessDestroyQueue();
            while (pendingLoads.Count > 0)
            {
                var (index, op) = pendingLoads.Dequeue();
                LoadScene(index);
                op.isDone = true;
            }
            Time.frameCount++;
        }

        static void ForEach(string method)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, method);
        }

        static void RunPendingStarts()
        {
            while (true)
            {
                var ready = pendingStart.Where(mb => mb.destroyed || (mb.enabled && mb.gameObject.activeInHierarchy)).ToList();
                if (ready.Count == 0) return;
                foreach (MonoBehaviour mb in ready)
                {
                    pendingStart.Remove(mb);
                    if (mb.destroyed || mb.started) continue;
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        /// <summary>Calls a script's method found by name, as the engine's messages do; a throw is logged and the loop goes on.</summary>
        public static bool Call(MonoBehaviour mb, string method, params object[] args)
        {
            MethodInfo info = Find(mb.GetType(), method, args.Length);
            if (info == null) return false;
            try
            {
                info.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine($"Exception in {mb.GetType().Name}.{method}: {e.InnerException}");
            }
            return true;
        }

        static MethodInfo Find(Type type, string method, int argc)
        {
            var key = (type, method, argc);
            if (methods.TryGetValue(key, out var found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == argc);
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
            built?.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && !Building && c.gameObject.activeInHierarchy && !Cloner.cloning) Awake(mb);
        }

        internal static void AwakeObject(GameObject go)
        {
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour mb && !mb.awakened && !mb.destroyed) Awake(mb);
        }

        static void Awake(MonoBehaviour mb)
        {
            mb.awakened = true;
            behaviours.Add(mb);
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
            pendingStart.Add(mb);
        }

        internal static List<(GameObject go, bool was)> ActiveStates(GameObject root)
        {
            var list = new List<(GameObject, bool)>();
            foreach (var go in Subtree(root)) list.Add((go, go.activeInHierarchy));
            return list;
        }

        static IEnumerable<GameObject> Subtree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
                foreach (var go in Subtree(child.gameObject)) yield return go;
        }

        internal static void ActiveChanged(List<(GameObject go, bool was)> before)
        {
            if (Building || Cloner.cloning) return;
            foreach (var (go, was) in before)
            {
                bool now = go.activeInHierarchy;
                if (was == now) continue;
                foreach (Component c in go.components.ToList())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (now)
                    {
                        if (!mb.awakened) Awake(mb);
                        else if (mb.enabled) Call(mb, "OnEnable");
                    }
                    else if (mb.awakened && mb.enabled)
                    {
                        Call(mb, "OnDisable");
                    }
                }
                if (!now) StopCoroutines(go);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.awakened || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            Call(mb, mb.enabled ? "OnEnable" : "OnDisable");
            if (mb.enabled && !mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj == null || !(obj is GameObject || obj is Component)) return;
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void ProcessDestroyQueue()
        {
            var queue = destroyQueue.ToList();
            destroyQueue.Clear();
            foreach (Object obj in queue)
            {
                if (obj.destroyed) continue;
                if (obj is GameObject go) DestroyNow(go);
                else if (obj is Component c && !(c is Transform)) DestroyComponent(c);
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void DestroyNow(GameObject root)
        {
            var tree = Subtree(root).ToList();
            foreach (GameObject go in tree)
            {
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToList())
                    if (c is MonoBehaviour mb && mb.awakened)
                    {
                        if (active && mb.enabled) Call(mb, "OnDisable");
                        Call(mb, "OnDestroy");
                    }
            }
            root.transform.parent?.children.Remove(root.transform);
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
                gameObjects.Remove(go);
                StopCoroutines(go);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.awakened)
            {
                if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                Call(mb, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            coroutines.RemoveAll(co => co.owner == (object)c);
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.gameObject?.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void StopCoroutines(GameObject go)
        {
            foreach (var co in coroutines.Where(c => ReferenceEquals(c.owner.gameObject, go))) co.done = true;
        }

        static void Advance(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine($"Exception in {co.owner.GetType().Name} coroutine: {e}");
                    co.done = true;
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                co.nested = null;
                switch (current)
                {
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    case Coroutine other:
                        co.mode = Coroutine.Mode.Nested;
                        co.nested = other;
                        return;
                    case WaitForSeconds wait:
                        co.mode = Coroutine.Mode.Seconds;
                        co.resumeAt = Time.time + wait.seconds;
                        return;
                    case WaitForFixedUpdate _:
                        co.mode = Coroutine.Mode.Fixed;
                        return;
                    default:
                        co.mode = Coroutine.Mode.Frame;
                        return;
                }
            }
        }

        static void AdvanceCoroutines(bool fixedStep)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                bool resume = fixedStep
                    ? co.mode == Coroutine.Mode.Fixed
                    : (co.mode == Coroutine.Mode.Frame && co.lastFrame != Time.frameCount)
                      || (co.mode == Coroutine.Mode.Seconds && Time.time >= co.resumeAt)
                      || (co.mode == Coroutine.Mode.Nested && (co.nested == null || co.nested.done));
                if (resume) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // Invoke

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, Time.time + delay));

        internal static void CancelInvoke(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.owner == owner && i.method == method);

        static void RunInvokes()
        {
            var due = invokes.Where(i => Time.time >= i.due).ToList();
            foreach (var item in due)
            {
                invokes.Remove(item);
                if (!item.owner.destroyed) Call(item.owner, item.method);
            }
        }
    }

    public sealed class Coroutine
    {
        internal enum Mode { Frame, Seconds, Fixed, Nested }

        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Mode mode;
        internal float resumeAt;
        internal int lastFrame;
        internal bool done;
        internal Coroutine nested;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForFixedUpdate
    {
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public static class Time
    {
        internal static bool inFixedStep;
        internal static float frameDeltaTime;

        /// <summary>
        /// Read during FixedUpdate, this gives the time of the last frame, unlike Unity, which
        /// returns Time.fixedTime inside fixed steps.
        /// </summary>
        public static float time { get; internal set; }
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDeltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float smoothDeltaTime { get; internal set; } = Engine.FrameTime;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            inFixedStep = false;
            frameDeltaTime = 0;
            time = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Application
    {
        internal static bool quitRequested;

        /// <summary>Set by the host: the folder where the game keeps its files.</summary>
        public static string persistentDataPath { get; set; } = System.IO.Path.GetTempPath();
        /// <summary>
        /// This value is only stored: the loop keeps 60 frames a second whatever it holds, unlike
        /// Unity, which paces its frames by it.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        public static bool QuitRequested => quitRequested;

        /// <summary>
        /// Quit only sets the flag that Run checks before each frame, whereas a built Unity player
        /// closes the application.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    /// <summary>Copies object trees the way Instantiate does, pointing references inside the tree at the copies.</summary>
    internal static class Cloner
    {
        internal static bool cloning;

        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (original is ScriptableObject so) return (T)(Object)CloneScriptable(so);
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            cloning = true;
            try
            {
                copy = CloneTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                if (parent != null) copy.transform.SetParent(parent, false);
                else
                {
                    copy.transform.position = source.transform.position;
                    copy.transform.rotation = source.transform.rotation;
                }
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally
            {
                cloning = false;
            }
            if (!Engine.Building && copy.activeInHierarchy)
                foreach (GameObject go in copy.GetComponentsInChildren<Transform>(false).Select(t => t.gameObject)) Engine.AwakeObject(go);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var types = source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes;
            var copy = new GameObject(source.name, types) { layer = source.layer, tag = source.tag };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rect) ((RectTransform)copy.transform).sizeDelta = rect.sizeDelta;
            if (!source.activeSelf) copy.SetActive(false);
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = copy.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField));
                    if (!engineType && (!serialized || f.IsNotSerialized)) continue;
                    f.SetValue(to, CloneValue(f.GetValue(from), map));
                }
            }
        }

        static object CloneValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Delegate _:
                    return null;
                case Events.UnityEventBase _:
                    return Activator.CreateInstance(value.GetType());
                case Array array:
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) listCopy.Add(CloneValue(item, map));
                    return listCopy;
            }
            Type type = value.GetType();
            // A reference to a class that is not marked Serializable is shared with the copy here,
            // whereas Unity does not serialize such a field, so its clone keeps the field's own
            // initial value.
            if (type.IsValueType || !type.IsSerializable) return value;
            object deep = RuntimeHelpers.GetUninitializedObject(type);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(deep, CloneValue(f.GetValue(value), map));
            return deep;
        }

        static ScriptableObject CloneScriptable(ScriptableObject so)
        {
            var copy = (ScriptableObject)Activator.CreateInstance(so.GetType());
            CopyFields(so, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            copy.name = so.name + "(Clone)";
            return copy;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is built at the end of the frame; the operation is done from then on.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
    }
}
