// Stand-in for Unity's player loop: the host API that builds scenes and runs frames, plus the scheduler behind lifecycle, coroutines, Invoke, Destroy and SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour target, string method, double time, int frame)> invokes = new List<(MonoBehaviour, string, double, int)>();
        internal static readonly List<(Object obj, double time)> destroys = new List<(Object, double)>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static double time;
        internal static float deltaTime;
        internal static int frame;
        internal static bool inFrame, beforeEndOfFrame;
        /// <summary>
        /// Seeding with 1, here and again in Reset, makes every run draw the same sequence, whereas
        /// Unity seeds its generator differently at each startup.
        /// </summary>
        internal static System.Random random = new System.Random(1);
        static string pendingLoad;
        static AsyncOperation pendingOperation;
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        const double Epsilon = 1e-5;

        public static float FrameStep { get; set; } = 0.05f;
        public static string ResourcesFolder { get; set; }
        public static bool QuitRequested { get; internal set; }
        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.wasDestroyed).ToList();
        public static List<string> OpenedUrls { get; } = new List<string>();
        public static List<string> PlayedMovies { get; } = new List<string>();

        public static void Reset()
        {
            foreach (var go in objects.Where(o => o.transform.parentField is null).ToArray()) DestroyNow(go);
            foreach (var go in objects.Concat(prefabs.Values.SelectMany(p => p.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject))))
            {
                go.wasDestroyed = true;
                foreach (var c in go.components) c.wasDestroyed = true;
            }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
            scenes.Clear(); prefabs.Clear(); pressed.Clear(); down.Clear(); OpenedUrls.Clear(); PlayedMovies.Clear();
            pendingLoad = null;
            pendingOperation = null;
            time = deltaTime = frame = 0;
            inFrame = beforeEndOfFrame = QuitRequested = false;
            random = new System.Random(1);
            PlayerPrefs.Drop();
            GUIUtility.systemCopyBuffer = "";
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefab.transform.parent = null;
            foreach (var t in prefab.GetComponentsInChildren<Transform>(true)) t.gameObject.asset = true;
            prefab.Refresh();
            foreach (var t in prefab.GetComponentsInChildren<Transform>(true))
            {
                objects.Remove(t.gameObject);
                foreach (var c in t.gameObject.components) if (c is MonoBehaviour b) behaviours.Remove(b);
            }
            prefabs[path.Trim('/')] = prefab;
        }

        public static void PressKey(KeyCode key) => pressed.Add(key);

        public static void SendToAll(string method, object value = null)
        {
            foreach (var go in objects.ToArray()) if (go.live && !go.wasDestroyed) Send(go, method, value);
            if (method == "OnApplicationQuit") PlayerPrefs.Save();
        }

        public static void Run(float seconds)
        {
            double end = time + seconds;
            while (time < end - Epsilon) Frame();
        }

        public static void Frame()
        {
            inFrame = beforeEndOfFrame = true;
            frame++;
            deltaTime = FrameStep;
            // The clock moves by the fixed FrameStep each frame rather than by real elapsed time
            // as in Unity; with the default 0.05, Run(1) executes 20 frames.
            time += FrameStep;
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
            try
            {
                for (bool any = true; any;)
                {
                    any = false;
                    foreach (var b in behaviours.ToArray())
                        if (!b.startCalled && b.awakeCalled && !b.wasDestroyed && b.isActiveAndEnabled) { b.startCalled = any = true; Call(b, "Start"); }
                }
                // Only Start, Update and LateUpdate are called in this loop; there is no physics
                // step, so unlike Unity no FixedUpdate is ever sent.
                foreach (var b in behaviours.ToArray())
                    if (b.startCalled && !b.wasDestroyed && b.isActiveAndEnabled) Call(b, "Update");
                RunInvokes();
                RunCoroutines(false);
                foreach (var b in behaviours.ToArray())
                    if (b.startCalled && !b.wasDestroyed && b.isActiveAndEnabled) Call(b, "LateUpdate");
                beforeEndOfFrame = false;
                RunCoroutines(true);
                foreach (var d in destroys.ToArray())
                    if (d.time <= time + Epsilon) { destroys.Remove(d); DestroyNow(d.obj); }
                behaviours.RemoveAll(b => b.wasDestroyed);
                objects.RemoveAll(o => o.wasDestroyed);
                coroutines.RemoveAll(c => c.done);
                if (pendingLoad != null)
                {
                    var name = pendingLoad;
                    pendingLoad = null;
                    DoLoad(name);
                }
            }
            finally
            {
                down.Clear();
                inFrame = beforeEndOfFrame = false;
            }
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.frame >= frame || i.time > time + Epsilon) continue;
                invokes.Remove(i);
                if (i.target.wasDestroyed) continue;
                var m = FindMethod(i.target.GetType(), i.method, null, out var args);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                else Invoke(i.target, m, args, true);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || c.endOfFrame != endOfFrame || frame < c.readyFrame) continue;
                if (c.owner.wasDestroyed || !c.owner.gameObject.live) { c.done = true; continue; }
                if (c.until != null && !c.until()) continue;
                Step(c);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.wasDestroyed || owner.gameObject is null || !owner.gameObject.live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.readyFrame = frame + 1;
                c.endOfFrame = false;
                c.until = null;
                // Null, WaitForFixedUpdate and any other yielded value match no case and resume on
                // the next frame through the readyFrame set above; Unity resumes
                // WaitForFixedUpdate after its next physics step instead.
                switch (y)
                {
                    case WaitForSeconds w:
                        double due = time + w.seconds;
                        c.until = () => time >= due - Epsilon;
                        break;
                    case WaitForEndOfFrame _:
                        c.endOfFrame = true;
                        if (inFrame && beforeEndOfFrame) c.readyFrame = frame;
                        break;
                    case WWW www: c.until = () => www.isDone; break;
                    case AsyncOperation op: c.until = () => op.isDone; break;
                    case Coroutine other: c.until = () => other.done; break;
                }
                return;
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.wasDestroyed) return;
            switch (obj)
            {
                case GameObject go:
                    var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
                    foreach (var g in all)
                    {
                        bool wasLive = g.live;
                        g.live = false;
                        foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
                            if (wasLive && b.awakeCalled && b.enabledField && !b.wasDestroyed) Call(b, "OnDisable");
                    }
                    foreach (var b in all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
                        if (b.awakeCalled && !b.wasDestroyed) Call(b, "OnDestroy");
                    foreach (var c in all.SelectMany(g => g.components.Append<Object>(g)).ToArray())
                    {
                        c.wasDestroyed = true;
                        (c as MonoBehaviour)?.StopAllCoroutines();
                    }
                    go.transform.parentField?.children.Remove(go.transform);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component comp:
                    if (comp is MonoBehaviour mb)
                    {
                        if (mb.awakeCalled && mb.enabledField && mb.gameObject.live) Call(mb, "OnDisable");
                        if (mb.awakeCalled) Call(mb, "OnDestroy");
                        mb.StopAllCoroutines();
                    }
                    comp.wasDestroyed = true;
                    comp.gameObject.components.Remove(comp);
                    break;
                default:
                    obj.wasDestroyed = true;
                    break;
            }
        }

        internal static AsyncOperation LoadLevel(string name)
        {
            var op = new AsyncOperation();
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return op;
            }
            if (!inFrame)
            {
                DoLoad(name);
                op.isDone = true;
                return op;
            }
            pendingLoad = name;
            pendingOperation = op;
            return op;
        }

        static void DoLoad(string name)
        {
            foreach (var go in objects.ToArray())
                if (!go.wasDestroyed && go.transform.parentField is null && !go.keep) DestroyNow(go);
            objects.RemoveAll(o => o.wasDestroyed);
            behaviours.RemoveAll(b => b.wasDestroyed);
            var op = pendingOperation;
            pendingOperation = null;
            scenes[name]();
            if (op != null) op.isDone = true;
        }

        internal static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add(m);
            return methodCache[(type, name)] = list.ToArray();
        }

        internal static MethodInfo FindMethod(Type type, string name, object value, out object[] args)
        {
            args = null;
            var candidates = Methods(type, name);
            if (value != null)
                foreach (var m in candidates.Where(m => m.GetParameters().Length == 1))
                    if (TryConvert(value, m.GetParameters()[0].ParameterType, out var converted)) { args = new[] { converted }; return m; }
            var none = candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (none != null || value != null) return none;
            var one = candidates.FirstOrDefault();
            if (one != null)
            {
                var pt = one.GetParameters()[0].ParameterType;
                args = new[] { pt.IsValueType ? Activator.CreateInstance(pt) : null };
            }
            return one;
        }

        static bool TryConvert(object value, Type type, out object converted)
        {
            converted = value;
            if (type.IsInstanceOfType(value) || type == typeof(object)) return true;
            try
            {
                if (type.IsEnum && value is string s) converted = Enum.Parse(type, s, true);
                else if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) converted = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                else return false;
                return true;
            }
            catch (Exception) { return false; }
        }

        internal static object Invoke(MonoBehaviour target, MethodInfo method, object[] args, bool startCoroutine)
        {
            object result;
            try { result = method.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            if (startCoroutine && result is IEnumerator routine) StartCoroutine(target, routine, method.Name);
            return result;
        }

        internal static void Call(MonoBehaviour target, string name)
        {
            var m = Methods(target.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m != null) Invoke(target, m, null, true);
        }

        internal static bool Send(GameObject go, string method, object value)
        {
            bool received = false;
            foreach (var c in go.components.ToArray())
            {
                if (c is not MonoBehaviour b || b.wasDestroyed) continue;
                var m = FindMethod(b.GetType(), method, value, out var args);
                if (m == null) continue;
                received = true;
                Invoke(b, m, args, true);
            }
            return received;
        }
    }
}
