// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        internal readonly int _id = ++_nextId;
        internal bool _destroyed;
        internal bool _destroying;
        private string _name;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

        public static implicit operator bool(Object o) => !IsNull(o);

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode() => _id;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Destroyed at the end of the frame.
        public static void Destroy(Object obj) => Engine.Destroy(obj);

        // There is one scene and no scene loads: every object already stays.
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object => Cloner.Instantiate(original, null, true);

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
            => Cloner.Instantiate(original, parent, instantiateInWorldSpace);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var o in Engine.FindLive(typeof(T))) return (T)o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in Engine.FindLive(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal Transform _transform;
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _inWorld;

        /// <summary>
        /// Any string can be stored and compared here; Unity's tag setter throws for a tag that is
        /// not defined in the project.
        /// </summary>
        internal string tag = "Untagged";

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inWorld)
        {
            this.name = name;
            _transform = new Transform();
            Attach(_transform);
            if (inWorld) Engine.Register(this);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                    if (!t.gameObject._activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Engine.Sync(this);
        }

        internal void Attach(Component c)
        {
            c._gameObject = this;
            _components.Add(c);
        }

        // UI components need a RectTransform, as Unity's [RequireComponent(typeof(RectTransform))].
        internal void EnsureRectTransform()
        {
            if (_transform is RectTransform) return;
            var old = _transform;
            var rt = new RectTransform();
            rt._gameObject = this;
            rt._localPosition = old._localPosition;
            rt._localRotation = old._localRotation;
            rt._localScale = old._localScale;
            rt._parent = old._parent;
            if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
            foreach (var child in old._children)
            {
                child._parent = rt;
                rt._children.Add(child);
            }
            _components[_components.IndexOf(old)] = rt;
            _transform = rt;
            if (_inWorld)
            {
                Engine.Unregister(old);
                Engine.RegisterComponent(rt);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform)) EnsureRectTransform();
                return _transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is EventSystems.UIBehaviour || c is Canvas) EnsureRectTransform();
            Attach(c);
            if (_inWorld)
            {
                Engine.RegisterComponent(c);
                Engine.SyncComponent(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in _components)
                if (c is T t) return t;
            return default;
        }

        internal Component GetComponent(Type type)
        {
            foreach (var c in _components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        internal T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in _components)
                if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go._components)
                if (c is T t) list.Add(t);
            foreach (var child in go._transform._children)
                Collect(child.gameObject, includeInactive, list);
        }

        internal T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        internal void SendMessage(string methodName, object value)
        {
            bool received = false;
            if (activeInHierarchy && _inWorld)
            {
                foreach (var c in _components.ToArray())
                    if (c is MonoBehaviour && !c._destroyed && Engine.CallByName(c, methodName, value)) received = true;
            }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        // Finds an active object by name, or by a path "a/b/c" from an object named "a".
        public static GameObject Find(string name)
        {
            bool rootOnly = name.StartsWith("/");
            if (rootOnly) name = name.Substring(1);
            int slash = name.IndexOf('/');
            string first = slash < 0 ? name : name.Substring(0, slash);
            foreach (var go in Engine._objects)
            {
                if (go._destroyed || go.name != first || (rootOnly && go._transform._parent != null)) continue;
                GameObject found = go;
                if (slash >= 0)
                {
                    var t = go._transform.Find(name.Substring(slash + 1));
                    found = t != null ? t.gameObject : null;
                }
                if (found != null && found.activeInHierarchy) return found;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _awoken;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject._transform;

        public override string name
        {
            get { return _gameObject.name; }
            set { _gameObject.name = value; }
        }

        internal bool CompareTag(string tag) => _gameObject.tag == tag;
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        internal T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        internal void SendMessage(string methodName) => _gameObject.SendMessage(methodName);

        // Hooks for the engine's own components when they are switched on or off.
        internal virtual void OnEngineEnable() { }
        internal virtual void OnEngineDisable() { }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        internal bool _onEnabled;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Engine.SyncComponent(this);
            }
        }

        internal bool isActiveAndEnabled => _onEnabled;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _startCalled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!_gameObject._inWorld || !_gameObject.activeInHierarchy || _destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(co => co == routine);

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
    }
}
