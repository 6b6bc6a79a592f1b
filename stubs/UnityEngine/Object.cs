// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject): destroyed-is-null objects, a GameObject hierarchy with components, Instantiate by cloning, deferred Destroy and the lifecycle messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;
        private int instanceId = ++nextInstanceId;
        private string objectName;
        internal bool destroyed;

        public string name
        {
            get { return this is Component c && !ReferenceEquals(c.gameObject, null) ? c.gameObject.name : objectName; }
            set { if (this is Component c && !ReferenceEquals(c.gameObject, null)) c.gameObject.name = value; else objectName = value; }
        }

        internal void NewInstanceId()
        {
            instanceId = ++nextInstanceId;
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return ObjectCloner.Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return ObjectCloner.Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return ObjectCloner.Clone(original, null, true, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            ObjectLifecycle.pendingDestroys.Add((obj, Time.time + t));
        }

        public static void DestroyImmediate(Object obj)
        {
            ObjectLifecycle.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && c is T t) found.Add(t);
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroyOnLoad;
        private bool active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            all.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool noTransform)
        {
            this.name = name;
            all.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is stored as the layer in this stub, unlike Unity, which accepts only layers 0
        /// to 31 and logs an error for others.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            if (c is Transform t)
            {
                if (transform == null) components.Insert(0, t);
                else components[0] = t;
                transform = t;
            }
            else
            {
                components.Add(c);
            }
        }

        internal void SetActiveRaw(bool value)
        {
            active = value;
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) ObjectLifecycle.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
                return transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (r != null && !r.IsAbstract && !r.IsInterface && GetComponent(r) == null) AddComponent(r);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            ObjectLifecycle.Register(c);
            ObjectLifecycle.Refresh(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t) return t;
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t) found.Add(t);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CollectInChildren(found, includeInactive);
            }
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            return GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents<T>());
            }
            return found.ToArray();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined simply matches nothing here and gives an empty array,
            // whereas Unity throws for an undefined tag.
            return all.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        internal bool awoken, started, running;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public bool TryGetComponent<T>(out T component)
        {
            return gameObject.TryGetComponent(out component);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInParent<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        private bool enabledSelf = true;

        public bool enabled
        {
            get { return enabledSelf; }
            set
            {
                if (enabledSelf == value) return;
                enabledSelf = value;
                if (!ReferenceEquals(gameObject, null)) ObjectLifecycle.Refresh(this);
            }
        }

        internal void SetEnabledRaw(bool value)
        {
            enabledSelf = value;
        }

        public bool isActiveAndEnabled { get { return enabledSelf && !ReferenceEquals(gameObject, null) && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return CoroutineScheduler.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine?.Stop();
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            ObjectLifecycle.Send(so, ObjectLifecycle.Messages(type).Awake);
            ObjectLifecycle.Send(so, ObjectLifecycle.Messages(type).OnEnable);
            return so;
        }
    }

    // ObjectLifecycle messages found by reflection, activation state, and destruction.
    internal static class ObjectLifecycle
    {
        internal sealed class MessageSet
        {
            public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy;
            public bool Loops { get { return Start != null || Update != null || FixedUpdate != null || LateUpdate != null; } }
        }

        private static readonly Dictionary<Type, MessageSet> messageCache = new Dictionary<Type, MessageSet>();
        internal static readonly List<Component> looping = new List<Component>();
        internal static readonly List<(Object obj, float at)> pendingDestroys = new List<(Object, float)>();

        internal static MessageSet Messages(Type type)
        {
            if (messageCache.TryGetValue(type, out MessageSet set)) return set;
            set = new MessageSet();
            foreach (FieldInfo f in typeof(MessageSet).GetFields())
            {
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    MethodInfo m = t.GetMethod(f.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (m != null)
                    {
                        f.SetValue(set, m);
                        break;
                    }
                }
            }
            messageCache[type] = set;
            return set;
        }

        internal static void Send(Object target, MethodInfo method)
        {
            if (method == null) return;
            try
            {
                object result = method.Invoke(target, null);
                if (result is IEnumerator routine && target is MonoBehaviour mb && mb.running) CoroutineScheduler.Start(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static void Register(Component c)
        {
            if (Messages(c.GetType()).Loops) looping.Add(c);
        }

        internal static bool ShouldRun(Component c)
        {
            return !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }

        internal static void Refresh(Component c)
        {
            if (c is Transform || c.destroyed) return;
            MessageSet m = Messages(c.GetType());
            if (!c.awoken && c.gameObject.activeInHierarchy)
            {
                c.awoken = true;
                Send(c, m.Awake);
            }
            if (!c.running && c.awoken && ShouldRun(c))
            {
                c.running = true;
                Send(c, m.OnEnable);
            }
            else if (c.running && !ShouldRun(c))
            {
                c.running = false;
                Send(c, m.OnDisable);
                if (c is MonoBehaviour mb && (!c.gameObject.activeInHierarchy || c.destroyed)) CoroutineScheduler.StopAll(mb);
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) Refresh(c);
            foreach (Transform child in go.transform.children.ToArray()) RefreshTree(child.gameObject);
        }

        internal static void ProcessPendingDestroys()
        {
            var due = pendingDestroys.Where(p => p.at <= Time.time).ToList();
            pendingDestroys.RemoveAll(p => p.at <= Time.time);
            foreach (var p in due) DestroyNow(p.obj);
            looping.RemoveAll(c => c.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                Collect(go, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray()) Disable(c);
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray()) Finish(c);
                    g.destroyed = true;
                    GameObject.all.Remove(g);
                }
                go.transform.Detach();
            }
            else if (obj is Transform t)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead: " + t.gameObject.name);
            }
            else if (obj is Component c)
            {
                Disable(c);
                Finish(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    Send(obj, Messages(obj.GetType()).OnDisable);
                    Send(obj, Messages(obj.GetType()).OnDestroy);
                }
                obj.destroyed = true;
            }
        }

        private static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, tree);
        }

        private static void Disable(Component c)
        {
            if (!c.running) return;
            c.running = false;
            Send(c, Messages(c.GetType()).OnDisable);
        }

        private static void Finish(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb) CoroutineScheduler.StopAll(mb);
            if (c.awoken && !(c is Transform)) Send(c, Messages(c.GetType()).OnDestroy);
            c.destroyed = true;
        }
    }

    // Instantiate: clones a GameObject hierarchy (or a single Object) field by field, remapping references into the clone.
    internal static class ObjectCloner
    {
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> plainCache = new Dictionary<Type, bool>();
        private static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(GameObject), typeof(Transform), typeof(RectTransform), typeof(ScriptableObject) };

        internal static T Clone<T>(T original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (srcRoot == null)
            {
                var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, original.GetType(), map);
                copy.destroyed = false;
                copy.NewInstanceId();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var pairs = new List<(Component src, Component dst)>();
            GameObject root = CloneTree(srcRoot, map, pairs);
            root.name = srcRoot.name + "(Clone)";
            foreach (var p in pairs) CopyFields(p.src, p.dst, p.src.GetType(), map);
            Transform rt = root.transform;
            if (parent != null) rt.SetParent(parent, worldPositionStays);
            if (position.HasValue)
            {
                rt.position = position.Value;
                rt.rotation = rotation.Value;
            }
            foreach (var p in pairs) ObjectLifecycle.Register(p.dst);
            if (root.activeInHierarchy) ObjectLifecycle.RefreshTree(root);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, true);
            go.SetActiveRaw(src.activeSelf);
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            foreach (Component c in src.components)
            {
                if (c.destroyed) continue;
                Component nc;
                if (c is Transform t)
                {
                    Transform nt = t is RectTransform ? new RectTransform() : new Transform();
                    nt.CopyPoseFrom(t);
                    nc = nt;
                }
                else
                {
                    nc = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
                    nc.NewInstanceId();
                    pairs.Add((c, nc));
                }
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.children)
            {
                if (child.destroyed) continue;
                GameObject nchild = CloneTree(child.gameObject, map, pairs);
                nchild.transform.AttachTo(go.transform);
            }
            return go;
        }

        private static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && !engineBases.Contains(t); t = t.BaseType)
            {
                list.AddRange(t.GetFields(InstanceFields));
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        /// <summary>
        /// Every declared instance field is copied here, private and unserialized ones included,
        /// into an object created without running its constructor or field initializers; Unity's
        /// Instantiate creates the copy through its constructor and carries over only serialized
        /// fields.
        /// </summary>
        private static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).SetEnabledRaw(sb.enabled);
            foreach (FieldInfo f in Fields(type))
            {
                object value = f.GetValue(src);
                f.SetValue(dst, typeof(Delegate).IsAssignableFrom(f.FieldType) ? null : CopyValue(value, map));
            }
        }

        private static bool IsPlain(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)) return true;
            if (!type.IsValueType) return false;
            if (plainCache.TryGetValue(type, out bool plain)) return plain;
            plainCache[type] = true;
            plain = Fields(type).All(f => IsPlain(f.FieldType));
            plainCache[type] = plain;
            return plain;
        }

        private static bool IsUserSerializable(Type type)
        {
            return (type.Attributes & TypeAttributes.Serializable) != 0 && !type.IsValueType && type.Assembly != typeof(object).Assembly && !(type.Namespace ?? "").StartsWith("System");
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            Type type = value.GetType();
            if (IsPlain(type)) return value;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (!type.IsValueType && map.TryGetValue(value, out object done)) return done;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                map[value] = copy;
                if (!IsPlain(type.GetElementType()) && array.Rank == 1)
                {
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                map[value] = list;
                foreach (object item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Dictionary<,>) || type.GetGenericTypeDefinition() == typeof(HashSet<>)))
            {
                object copy = Activator.CreateInstance(type, value);
                map[value] = copy;
                return copy;
            }
            if (type.IsValueType)
            {
                object boxed = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, boxed, type, map);
                return boxed;
            }
            if (IsUserSerializable(type))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                CopyFields(value, copy, type, map);
                return copy;
            }
            return value;
        }
    }
}
