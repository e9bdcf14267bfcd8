// Stand-in for UnityEngine's GameObject (Unity engine, not available here): a named, tagged node that
// holds a Transform and components. AddComponent runs Awake and OnEnable at once when the object is
// active in the hierarchy (else on its first activation); Start waits for the next frame (EngineHost.Step).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfRaw = true;
        // Set on the root of a registered asset (EngineHost.AddResource): like a prefab, it never becomes
        // active in the hierarchy, while its clones do.
        internal bool isAsset;
        internal int sceneIndex;
        readonly Transform _transform;

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            _transform.go = this;
            components.Add(_transform);
            EngineHost.Register(this);
        }

        public Transform transform { get { return _transform; } }

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf { get { return activeSelfRaw; } }

        internal bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t.parent)
                {
                    GameObject go = t.gameObject;
                    if (!go.activeSelfRaw || go.isAsset || go.destroyed) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfRaw == value) return;
            activeSelfRaw = value;
            EngineHost.RefreshActive(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = AttachNew(componentType);
            EngineHost.RefreshActive(this);
            return c;
        }

        internal Component AttachNew(Type componentType)
        {
            if (componentType == typeof(Transform)) throw new ArgumentException("A GameObject has exactly one Transform.");
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb) EngineHost.RegisterBehaviour(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found) return found;
            }
            return default(T);
        }

        /// <summary>Finds a component by its type's name (or full name).</summary>
        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                Type t = c.GetType();
                if (t.Name == type || t.FullName == type) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T found) list.Add(found);
            }
            return list.ToArray();
        }

        /// <summary>Depth first over this object and its children; only objects active in the hierarchy count.</summary>
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            T found = GetComponent<T>();
            if (found != null) return found;
            for (int i = 0; i < _transform.childCount; i++)
            {
                found = _transform.GetChild(i).gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            CollectInChildren(list);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components)
            {
                if (c is T found) list.Add(found);
            }
            for (int i = 0; i < _transform.childCount; i++)
            {
                _transform.GetChild(i).gameObject.CollectInChildren(list);
            }
        }

        /// <summary>This object, then its parents; only objects active in the hierarchy count.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t.parent)
            {
                GameObject go = t.gameObject;
                if (!go.activeInHierarchy) continue;
                T found = go.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>An active object by name; a name with '/' is a path ("Parent/Child"; "/Root/Child" starts at a root object).</summary>
        public static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (go.name != first || !go.activeInHierarchy) continue;
                if (slash < 0) return go;
                if (fromRoot && go.transform.parent != null) continue;
                Transform t = go.transform.Find(path.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        /// <summary>The first active object with the tag, in the order the objects were made.</summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (go.tag == tag && go.activeInHierarchy) return go;
            }
            return null;
        }
    }
}
