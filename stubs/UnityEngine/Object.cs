// Stand-in for UnityEngine's Object (Unity engine, not available here): the base of every engine object.
// As in Unity, a destroyed object compares equal to null; Destroy applies at the end of the frame
// (see EngineHost.Step); Instantiate clones a GameObject tree with its components, and references
// inside the clone that point into the original tree are pointed at the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;

        readonly int _instanceId = Interlocked.Increment(ref s_nextId);
        string _name = string.Empty;
        internal bool destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return _name; }
        internal virtual void SetName(string value) { _name = value ?? string.Empty; }

        public int GetInstanceID() { return _instanceId; }

        public override string ToString() { return string.Format("{0} ({1})", name, GetType().FullName); }
        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && (object)o == null) return false;
            return this == o;
        }
        public override int GetHashCode() { return _instanceId; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.destroyed;
            bool yNull = (object)y == null || y.destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        /// <summary>Destroys the object (a GameObject with its children, or one component) at the end of the frame
        /// in which <paramref name="t"/> seconds of game time have passed.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj == null) return;
            EngineHost.ScheduleDestroy(obj, Time.now + t);
        }

        /// <summary>Moves a root object to the scene that is never unloaded (SceneManager.UnloadSceneAsync leaves it).</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component c ? c.gameObject : null);
            if (go == null) return;
            Transform root = go.transform;
            while (root.parent != null) root = root.parent;
            root.gameObject.sceneIndex = SceneManagement.SceneManager.DontDestroyOnLoadScene;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, null, false, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, false, Vector3.zero, Quaternion.identity);
        }

        /// <summary>The clone goes under <paramref name="parent"/> keeping the original's local position, rotation and scale.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, true, false, Vector3.zero, Quaternion.identity);
        }
    }

    /// <summary>Instantiate's work: copies the tree and the components' fields (shallow; readonly and
    /// [NonSerialized] fields, delegates and collections other than arrays and lists keep the clone's
    /// initial values), and remaps references into the copied tree.</summary>
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool hasParent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot == null) throw new ArgumentException("Only GameObjects and components can be instantiated here: " + original);

            var map = new Dictionary<Object, Object>();
            EngineHost.lifecycleSuspended++;
            GameObject copyRoot;
            try
            {
                copyRoot = CopyTree(sourceRoot, map);
                copyRoot.name = sourceRoot.name + "(Clone)";
                if (hasParent && parent != null) copyRoot.transform.SetParent(parent, false);
                if (placed)
                {
                    copyRoot.transform.position = position;
                    copyRoot.transform.rotation = rotation;
                }
                foreach (var pair in map)
                {
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
                }
            }
            finally
            {
                EngineHost.lifecycleSuspended--;
            }
            EngineHost.RefreshActive(copyRoot);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            map[source] = copy;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfRaw = source.activeSelf;
            Transform st = source.transform, ct = copy.transform;
            map[st] = ct;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                map[c] = copy.AttachNew(c.GetType());
            }
            for (int i = 0; i < st.childCount; i++)
            {
                Transform child = st.GetChild(i);
                if (child.gameObject.destroyed) continue;
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(ct, false);
            }
            return copy;
        }

        static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    object value = f.GetValue(source);
                    // What Unity would not serialize keeps the clone's own initial value: delegates and
                    // collections other than arrays and lists (a shared dictionary would tie the copies).
                    if (value is Delegate) continue;
                    if (value is IEnumerable && !(value is string) && !(value is Array) && !IsList(value)) continue;
                    f.SetValue(copy, Remap(value, map));
                }
            }
            if (source is Behaviour b) ((Behaviour)copy).enabledRaw = b.enabledRaw;
        }

        static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
        }

        static bool IsList(object value)
        {
            Type t = value.GetType();
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        // An object reference into the copied tree becomes the copy's; arrays and lists are copied
        // (element by element, remapped the same way); anything else is kept as it is.
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : value;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value != null && IsList(value))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
