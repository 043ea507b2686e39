// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and RectTransform, with Instantiate, Destroy and the activation messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name = string.Empty;
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value ?? string.Empty; }

        /// <summary>A destroyed object compares equal to null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => o is Object u && this == u;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Clone(original, null);
            Transform t = copy is GameObject g ? g.transform : ((Component)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        static T Clone<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            GameObject copy = Cloner.Copy(source, parent);
            if (original is GameObject) return (T)(Object)copy;
            int index = source.components.IndexOf((Component)(Object)original);
            return (T)(Object)copy.components[index];
        }

        public static void Destroy(Object o)
        {
            if (o is null || o.destroyed) return;
            Engine.QueueDestroy(o);
        }
        public static void DestroyImmediate(Object o)
        {
            if (o is null || o.destroyed) return;
            Engine.DestroyNow(o);
        }
        public static void DontDestroyOnLoad(Object o)
        {
            if (o is null) return;
            GameObject g = o is GameObject go ? go : ((Component)o).gameObject;
            g.transform.root.gameObject.kept = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool kept;
        /// <summary>False for prefabs (assets): they live outside the scene and get no messages.</summary>
        internal bool inScene;
        /// <summary>
        /// Any string can be assigned to tag in this stub, whereas Unity throws when the tag is not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform as component 0 in this stub, where Unity gives
            // ordinary objects a plain Transform; the transform property and the Cloner's
            // sizeDelta copy both rely on component 0 being a RectTransform.
            components.Add(new RectTransform { gameObject = this });
            inScene = true;
            Engine.AddRoot(this);
        }

        public Transform transform => (Transform)components[0];
        internal int Depth { get { int d = 0; for (Transform t = transform.parentValue; t != null; t = t.parentValue) d++; return d; } }
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentValue)
                    if (!t.gameObject.activeSelfValue) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            lock (Engine.World) Activate(value);
        }

        void Activate(bool value)
        {
            if (activeSelfValue == value) return;
            bool before = activeInHierarchy;
            activeSelfValue = value;
            bool after = activeInHierarchy;
            if (before != after && inScene) Engine.ActivationChanged(this, after);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class => transform.GetComponentsInChildren<T>(includeInactive);
        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            lock (Engine.World) return Add(type);
        }

        Component Add(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            Cloner.SerializedDefaults(c);
            components.Add(c);
            if (inScene) Engine.ComponentAdded(c);
            return c;
        }

        /// <summary>Active objects only, the roots first, then each level down; a name with '/' is matched as a
        /// path ending at the object.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject g in Engine.AllObjects().OrderBy(o => o.Depth))
            {
                if (!g.activeInHierarchy) continue;
                Transform t = g.transform;
                bool ok = true;
                for (int i = parts.Length - 1; i >= 0; i--, t = t.parentValue)
                    if (t == null || t.name != parts[i]) { ok = false; break; }
                if (ok && (!name.StartsWith("/") || t == null)) return g;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectValue;
        public GameObject gameObject { get => gameObjectValue; internal set => gameObjectValue = value; }
        public Transform transform => gameObjectValue.transform;
        public string tag { get => gameObjectValue.tag; set => gameObjectValue.tag = value; }
        public override string name { get => gameObjectValue?.name ?? string.Empty; set => gameObjectValue.name = value; }
        public T GetComponent<T>() where T : class => gameObjectValue.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(Transform t, bool inactive, List<T> found) where T : class
        {
            if (!inactive && !t.gameObject.activeInHierarchy) return;
            foreach (Component c in t.gameObject.components)
                if (c is T x && !c.destroyed) found.Add(x);
            foreach (Transform child in t.children.ToList()) Collect(child, inactive, found);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour m && gameObjectValue != null && gameObjectValue.inScene && gameObjectValue.activeInHierarchy)
                    Engine.Send(m, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m == null) throw new MissingMethodException(GetType().Name, methodName);
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : Array.Empty<object>();
            return StartCoroutine((IEnumerator)m.Invoke(this, args));
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentValue; set => SetParent(value); }
        public Transform root { get { Transform t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        /// <summary>Keeps the world position, as the engine does by default.</summary>
        public void SetParent(Transform newParent) => SetParent(newParent, true);
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            lock (Engine.World) Move(newParent, worldPositionStays);
        }

        void Move(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            Engine.Reparent(this, newParent);
            if (worldPositionStays) position = world;
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetSiblingIndex(int index)
        {
            List<Transform> list = parentValue != null ? parentValue.children : null;
            // A root object keeps its place in this stub, while Unity reorders root objects within
            // the scene.
            if (list == null) return;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        /// <summary>Children by name or a/b path, inactive ones too.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
                if (t == null) return null;
            }
            return t;
        }

        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScale;
                for (Transform p = parentValue; p != null; p = p.parentValue)
                    s = new Vector3(s.x * p.localScale.x, s.y * p.localScale.y, s.z == 0 ? p.localScale.z : s.z * p.localScale.z);
                return s;
            }
        }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 position
        {
            get
            {
                if (parentValue == null) return localPos;
                Vector3 p = parentValue.position, s = parentValue.lossyScale;
                // World position here offsets x and y by the parent's position scaled by its
                // lossyScale, but ignores the parent's rotation and its scale on z; Unity applies
                // the parent's full rotation and scale to all three axes. For a parent at (1,2,3)
                // with scale (2,2,2) and a child at local (1,1,1), this gives (3,4,4), where Unity
                // gives (3,4,5).
                return new Vector3(p.x + localPos.x * s.x, p.y + localPos.y * s.y, p.z + localPos.z);
            }
            set
            {
                if (parentValue == null) { localPos = value; return; }
                Vector3 p = parentValue.position, s = parentValue.lossyScale;
                localPos = new Vector3(s.x == 0 ? 0 : (value.x - p.x) / s.x, s.y == 0 ? 0 : (value.y - p.y) / s.y, value.z - p.z);
            }
        }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Quaternion rotation
        {
            get => parentValue == null ? localRot : parentValue.rotation * localRot;
            // Setting the world rotation under a parent subtracts Euler angles in this stub, which
            // agrees with Unity's inverse of the parent rotation times the value when both
            // rotations turn about the same single axis, but not in general.
            set => localRot = parentValue == null ? value : Quaternion.Euler(value.eulerAngles - parentValue.rotation.eulerAngles);
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public void Translate(Vector3 translation) => position = position + translation;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        internal void CopyPlacement(Transform from)
        {
            localPos = from.localPos;
            localRot = from.localRot;
            localScale = from.localScale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    /// <summary>
    /// Copies a hierarchy for Instantiate: every object and component, the components' serialized fields
    /// (public ones), with references into the copied hierarchy pointed at the copies.
    /// </summary>
    static class Cloner
    {
        public static GameObject Copy(GameObject source, Transform parent)
        {
            lock (Engine.World) return CopyLocked(source, parent);
        }

        static GameObject CopyLocked(GameObject source, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyObjects(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            Engine.Reparent(copy.transform, parent);
            // In this stub, a root copy of an object that is outside the scene always starts
            // active, even when that object was inactive; Unity keeps the original's activeSelf.
            if (parent == null) copy.activeSelfValue = source.activeSelfValue || !source.inScene;
            copy.transform.CopyPlacement(source.transform);
            Engine.Awaken(copy);
            return copy;
        }

        static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            Engine.RemoveRoot(copy);
            copy.inScene = false;
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            map[source.transform] = copy.transform;
            ((RectTransform)copy.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
            copy.transform.CopyPlacement(source.transform);
            foreach (Component c in source.components.Skip(1))
            {
                if (c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
            {
                if (child.destroyed) continue;
                GameObject cc = CopyObjects(child.gameObject, map);
                cc.transform.parentValue = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabledValue = b.enabledValue;
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                if (t != typeof(MonoBehaviour))
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engineOwn = t.Assembly == typeof(Object).Assembly;
                    // Only public fields of user types are copied in this stub; Unity also copies
                    // private fields marked SerializeField.
                    if (!engineOwn && !f.IsPublic) continue;
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    object v = f.GetValue(from);
                    // Values that Serialized rejects, such as an instance of a user's serializable
                    // class, keep whatever the new component's constructor set in this stub,
                    // whereas Unity copies such values field by field.
                    if (!engineOwn && !Serialized(v)) continue;
                    f.SetValue(to, CopyValue(v, map, engineOwn));
                }
        }

        /// <summary>A serialized list or array field is never null in the engine: it starts empty.</summary>
        internal static void SerializedDefaults(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(c) != null || f.IsInitOnly) continue;
                if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }

        /// <summary>What the engine would serialize: values, text, engine objects, arrays and lists.</summary>
        static bool Serialized(object v) => v == null || v.GetType().IsValueType || v is string || v is Object || v is Array
            || (v is IList && v.GetType().IsGenericType);

        static object CopyValue(object v, Dictionary<Object, Object> map, bool engineOwn)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(CopyValue(arr.GetValue(i), map, engineOwn), i);
                    return arr;
                case IList list when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in list) nl.Add(CopyValue(e, map, engineOwn));
                    return nl;
                case IDictionary dict when engineOwn:
                    var nd = (IDictionary)Activator.CreateInstance(v.GetType());
                    foreach (DictionaryEntry e in dict) nd[e.Key] = e.Value;
                    return nd;
                default: return v;
            }
        }
    }
}
