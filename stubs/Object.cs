// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): the members the game's scripts call, doing their work plainly.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;
        internal static int count;
        internal int id = ++count;

        public virtual string name { get { return _name; } set { _name = value; } }

        public static implicit operator bool(Object o)
        {
            return o is not null && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !this;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Gives the bare name, unlike Unity, which appends the type in brackets.
            return name;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be cloned here: passing a component throws an
            // InvalidCastException, unlike Unity, which clones the component's whole object and
            // returns the copy's matching component.
            return (T)(Object)Engine.Clone((GameObject)(Object)original, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)(Object)Engine.Clone((GameObject)(Object)original, t =>
            {
                t.position = position;
                t.rotation = rotation;
            });
        }

        public static void Destroy(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static void Destroy(Object obj, float t)
        {
            Engine.Schedule(t, null, () => Engine.DestroyNow(obj));
        }

        /// <summary>
        /// One scene is ever loaded here, so every object already outlives the loads that follow.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool _active = true;

        public Transform transform { get; }
        public int layer;

        public GameObject(string name = "GameObject") : this(name, true)
        {
        }

        internal GameObject(string name, bool isRoot)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (isRoot)
            {
                Engine.roots.Add(transform);
            }
        }

        public bool activeSelf => _active;

        public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            var was = activeInHierarchy;
            _active = value;
            Engine.ActiveChanged(this, was);
        }

        internal void SetActiveQuietly(bool value)
        {
            _active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable runs inside this call, unlike Unity, which calls them on a new
            // MonoBehaviour before AddComponent returns.
            var c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default;
        }

        /// <summary>
        /// Finds an active root object by name; a leading "/" is allowed.
        /// </summary>
        public static GameObject Find(string name)
        {
            // Only root objects are searched, unlike Unity, which also finds active children
            // anywhere in the hierarchy.
            name = name.TrimStart('/');
            foreach (var root in Engine.roots)
            {
                if (root.name == name && root.gameObject.activeSelf)
                {
                    return root.gameObject;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component CloneShallow()
        {
            var copy = (Component)MemberwiseClone();
            copy.id = ++count;
            copy.OnCloned();
            return copy;
        }

        /// <summary>
        /// A copy's own state that must not be shared with the original.
        /// </summary>
        internal virtual void OnCloned()
        {
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this calls no OnEnable or OnDisable, unlike Unity, which calls them when the
        /// value changes on an active object.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool onEnabled;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = Engine.FindMethod(GetType(), methodName);
            var routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            var coroutine = new Coroutine { owner = this, methodName = methodName, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in Engine.coroutines)
            {
                if (c.owner == this && c.methodName == methodName)
                {
                    c.stopped = true;
                }
            }
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Schedule(time, this, () => Engine.Call(this, methodName));
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator routine;
        internal bool stopped;
        internal double due;
        internal int dueFrame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Positions add up the parents' positions; rotation and scale are the object's own.
    /// </summary>
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            // Unlike Unity, the parent's rotation and scale do not turn or stretch the child's
            // offset.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        internal Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Finds a child by name, or a descendant by a path such as "a/b"; inactive ones too.
        /// </summary>
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            var was = gameObject.activeInHierarchy;
            var world = position;
            if (_parent != null)
            {
                _parent.children.Remove(this);
            }
            else
            {
                Engine.roots.Remove(this);
            }
            _parent = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            else
            {
                Engine.roots.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            Engine.ActiveChanged(gameObject, was);
        }
    }
}
