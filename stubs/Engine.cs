// Stand-in for the Unity engine's player loop: waking, starting and updating behaviours, coroutines,
// Invoke, delayed Destroy, cloning prefabs, and the small host API that example/ drives it with.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(double due, Object owner, Action action)> timers = new List<(double, Object, Action)>();
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        internal static double now;
        internal static int frame;
        internal static double fixedTime;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var found))
            {
                for (var t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name);
                }
                methods[(type, name)] = found;
            }
            return found;
        }

        /// <summary>
        /// Calls a message by name, private ones too, and logs what it throws, as the engine does.
        /// </summary>
        internal static void Call(Component target, string name, object arg = null)
        {
            var method = FindMethod(target.GetType(), name);
            if (method == null)
            {
                return;
            }
            Guard(() => method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg }));
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.Log((e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).ToString());
            }
        }

        internal static bool InScene(GameObject go)
        {
            var t = go.transform;
            while (t._parent != null)
            {
                t = t._parent;
            }
            return roots.Contains(t);
        }

        /// <summary>
        /// Every active object of the scene, parents before children.
        /// </summary>
        internal static List<GameObject> Active()
        {
            var list = new List<GameObject>();
            void Walk(Transform t)
            {
                if (!t.gameObject.activeSelf)
                {
                    return;
                }
                list.Add(t.gameObject);
                foreach (var c in t.children.ToArray())
                {
                    Walk(c);
                }
            }
            foreach (var r in roots.ToArray())
            {
                Walk(r);
            }
            return list;
        }

        internal static List<T> All<T>()
        {
            var list = new List<T>();
            foreach (var go in Active())
            {
                list.AddRange(go.components.OfType<T>());
            }
            return list;
        }

        static bool Live(MonoBehaviour b)
        {
            return b && b.gameObject.activeInHierarchy && InScene(b.gameObject);
        }

        /// <summary>
        /// Awake (once) and OnEnable for every behaviour of an object that has become active, and of
        /// its active children.
        /// </summary>
        internal static void Wake(GameObject go)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!b || !go.activeInHierarchy)
                {
                    continue;
                }
                if (!b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
                if (b.enabled && b && !b.onEnabled)
                {
                    b.onEnabled = true;
                    Call(b, "OnEnable");
                }
            }
            foreach (var c in go.transform.children.ToArray())
            {
                if (c.gameObject.activeSelf)
                {
                    Wake(c.gameObject);
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            var isNow = go.activeInHierarchy;
            if (isNow == was || !InScene(go))
            {
                return;
            }
            if (isNow)
            {
                Wake(go);
            }
            else
            {
                StopAll(go);
            }
        }

        /// <summary>
        /// Coroutines stop with their object, when it is deactivated or destroyed.
        /// </summary>
        static void StopAll(GameObject go)
        {
            Disable(go);
            foreach (var c in coroutines)
            {
                for (var t = c.owner?.transform; t != null; t = t._parent)
                {
                    if (t.gameObject == (object)go)
                    {
                        c.stopped = true;
                    }
                }
            }
        }

        /// <summary>
        /// The next activation runs OnEnable again, for the object and its children.
        /// </summary>
        static void Disable(GameObject go)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>())
            {
                b.onEnabled = false;
            }
            foreach (var child in go.transform.children)
            {
                Disable(child.gameObject);
            }
        }

        internal static void Schedule(float delay, Object owner, Action action)
        {
            timers.Add((now + delay, owner, action));
        }

        internal static void NextFrame(Action action)
        {
            var c = new Coroutine { routine = Once(action), dueFrame = frame + 1 };
            coroutines.Add(c);
        }

        static IEnumerator Once(Action action)
        {
            action();
            yield break;
        }

        /// <summary>
        /// Runs a coroutine to its next yield: a WaitForSeconds waits in scaled time, anything else
        /// one frame.
        /// </summary>
        internal static void Step(Coroutine c)
        {
            var more = false;
            Guard(() => more = c.routine.MoveNext());
            if (!more || c.stopped)
            {
                c.stopped = true;
                return;
            }
            if (c.routine.Current is WaitForSeconds w)
            {
                c.due = now + w.seconds;
                c.dueFrame = 0;
            }
            else
            {
                c.due = now;
                c.dueFrame = frame + 1;
            }
        }

        internal static GameObject Clone(GameObject original, Action<Transform> place)
        {
            var map = new Dictionary<Object, Object>();
            var added = new List<Component>();
            GameObject Copy(GameObject src, Transform parent)
            {
                var go = new GameObject(src.name, false);
                go.layer = src.layer;
                go.SetActiveQuietly(src.activeSelf);
                map[src] = go;
                map[src.transform] = go.transform;
                go.transform.localPosition = src.transform.localPosition;
                go.transform.localScale = src.transform.localScale;
                go.transform.rotation = src.transform.rotation;
                go.transform._parent = parent;
                parent?.children.Add(go.transform);
                foreach (var comp in src.components)
                {
                    if (comp is Transform)
                    {
                        continue;
                    }
                    var c = comp.CloneShallow();
                    c.gameObject = go;
                    if (c is MonoBehaviour b)
                    {
                        b.awoken = b.started = b.onEnabled = false;
                    }
                    go.components.Add(c);
                    map[comp] = c;
                    added.Add(c);
                }
                foreach (var child in src.transform.children)
                {
                    Copy(child.gameObject, go.transform);
                }
                return go;
            }
            var root = Copy(original, null);
            root.name += "(Clone)";
            foreach (var c in added)
            {
                for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                        {
                            f.SetValue(c, null);
                        }
                        else if (f.GetValue(c) is Object o && map.TryGetValue(o, out var copy))
                        {
                            f.SetValue(c, copy);
                        }
                    }
                }
            }
            place?.Invoke(root.transform);
            roots.Add(root.transform);
            if (root.activeSelf)
            {
                Wake(root);
            }
            return root;
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                var t = go.transform;
                if (t._parent != null)
                {
                    t._parent.children.Remove(t);
                }
                else
                {
                    roots.Remove(t);
                }
                StopAll(go);
                MarkDestroyed(go);
            }
            else if (obj is Component c && !(obj is Transform))
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components)
            {
                if (c is MonoBehaviour b && b.awoken)
                {
                    Call(b, "OnDestroy");
                }
                c.destroyed = true;
            }
            foreach (var child in go.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        internal static void RunFrame(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            now += Time.deltaTime;
            Time.time = (float)now;

            foreach (var b in All<MonoBehaviour>())
            {
                if (Live(b) && b.enabled && b.awoken && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }

            while (fixedTime + Time.fixedDeltaTime <= now + 1e-6)
            {
                fixedTime += Time.fixedDeltaTime;
                foreach (var b in All<MonoBehaviour>())
                {
                    if (Live(b) && b.enabled && b.started)
                    {
                        Call(b, "FixedUpdate");
                    }
                }
                Physics2D.Step(Time.fixedDeltaTime);
            }

            foreach (var b in All<MonoBehaviour>())
            {
                if (Live(b) && b.enabled && b.started)
                {
                    Call(b, "Update");
                }
            }

            foreach (var c in coroutines.ToArray())
            {
                if (c.owner is not null && !Live(c.owner))
                {
                    c.stopped = true;
                }
                if (!c.stopped && (c.dueFrame > 0 ? c.dueFrame <= frame : c.due <= now + 1e-6))
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.stopped);

            foreach (var timer in timers.ToArray())
            {
                if (timer.due <= now + 1e-6)
                {
                    timers.Remove(timer);
                    if (timer.owner is null || timer.owner)
                    {
                        Guard(timer.action);
                    }
                }
            }

            DG.Tweening.ShortcutExtensions.Update(Time.deltaTime);
        }
    }

    /// <summary>
    /// The host's side, for example/ and the tests: a fresh engine, the scene's load, frames,
    /// messages, prefabs, touches and the screen.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Forgets every object, timer and setting, and keeps saves and settings in dataPath.
        /// </summary>
        public static void Reset(string dataPath, int width = 750, int height = 1334)
        {
            Engine.roots.Clear();
            Engine.coroutines.Clear();
            Engine.timers.Clear();
            Engine.prefabs.Clear();
            Engine.now = Engine.fixedTime = 0;
            Time.time = 0;
            Time.timeScale = 1;
            Physics2D.Reset();
            DG.Tweening.ShortcutExtensions.Reset();
            Application.persistentDataPath = dataPath;
            Application.dataPath = dataPath;
            PlayerPrefs.Reset();
            Screen.width = width;
            Screen.height = height;
            NoTouch();
        }

        /// <summary>
        /// Wakes the scene's roots in the order they were made: Awake and OnEnable.
        /// </summary>
        public static void Load()
        {
            foreach (var root in Engine.roots.ToArray())
            {
                if (root.gameObject.activeSelf)
                {
                    Engine.Wake(root.gameObject);
                }
            }
        }

        public static void Frame(float seconds)
        {
            Engine.RunFrame(seconds);
        }

        /// <summary>
        /// Sends a message by name to every behaviour on an active object.
        /// </summary>
        public static void Send(string message, object arg)
        {
            foreach (var b in Engine.All<MonoBehaviour>())
            {
                if (b && b.gameObject.activeInHierarchy)
                {
                    Engine.Call(b, message, arg);
                }
            }
        }

        /// <summary>
        /// Runs a handler as a button's click would, logging what it throws.
        /// </summary>
        public static void Click(Action handler)
        {
            Engine.Guard(handler);
        }

        public static void AddPrefab(string path, GameObject prefab)
        {
            Engine.roots.Remove(prefab.transform);
            Engine.prefabs[path] = prefab;
        }

        public static List<T> All<T>()
        {
            return Engine.All<T>();
        }

        public static void Touch(TouchPhase phase, Vector2 position, Vector2 delta)
        {
            Input.touches = new[] { new Touch { phase = phase, position = position, deltaPosition = delta } };
            Input.mousePosition = position;
        }

        public static void NoTouch()
        {
            Input.touches = new Touch[0];
        }
    }
}
