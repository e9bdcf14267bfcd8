// Stand-in for UnityEngine's Transform (Unity engine, not available here): position, rotation and scale
// of an object, local to its parent. World values compose the parents' as Unity does:
// world point = parent.TransformPoint(localPosition + localRotation * (localScale * point)).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        Vector3 _localPosition = Vector3.zero;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>A child by name, or by a path of names ("a/b"); inactive children count.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        /// <summary>Moves this object under <paramref name="p"/> (null: a root), keeping its world position,
        /// rotation and scale when <paramref name="worldPositionStays"/>, else its local values.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            for (Transform t = p; t != null; t = t._parent)
            {
                if (t == this)
                {
                    Debug.LogError("Setting the parent of a transform to itself or a child of it is not allowed.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = LossyScale();

            Detach();
            _parent = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            else
            {
                EngineHost.roots.Add(this);
                gameObject.sceneIndex = SceneManagement.SceneManager.activeSceneIndex;
            }

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = p != null ? p.LossyScale() : Vector3.one;
                _localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            EngineHost.RefreshActive(gameObject);
        }

        // Takes this object out of its parent's children (or the root objects).
        internal void Detach()
        {
            if (_parent != null) _parent.children.Remove(this);
            else EngineHost.roots.Remove(this);
        }

        public int GetSiblingIndex()
        {
            return _parent != null ? _parent.children.IndexOf(this) : EngineHost.roots.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = _parent != null ? _parent.children : EngineHost.roots;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return _localRotation.eulerAngles; }
            set { _localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return _parent != null ? _parent.TransformPoint(_localPosition) : _localPosition; }
            set { _localPosition = _parent != null ? _parent.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return _parent != null ? _parent.rotation * _localRotation : _localRotation; }
            set { _localRotation = _parent != null ? Quaternion.Inverse(_parent.rotation) * value : value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>A point from this object's local space to world space.</summary>
        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = new Vector3(position.x * _localScale.x, position.y * _localScale.y, position.z * _localScale.z);
            p = _localRotation * p + _localPosition;
            return _parent != null ? _parent.TransformPoint(p) : p;
        }

        /// <summary>A point from world space to this object's local space.</summary>
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = _parent != null ? _parent.InverseTransformPoint(position) : position;
            p = Quaternion.Inverse(_localRotation) * (p - _localPosition);
            return new Vector3(Divide(p.x, _localScale.x), Divide(p.y, _localScale.y), Divide(p.z, _localScale.z));
        }

        /// <summary>Turns the object by <paramref name="angle"/> degrees about the world axis through <paramref name="point"/>.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        // The world scale, ignoring the skew rotated parents would add (as Unity's lossyScale does).
        internal Vector3 LossyScale()
        {
            Vector3 s = _localScale;
            for (Transform t = _parent; t != null; t = t._parent)
            {
                s = new Vector3(s.x * t._localScale.x, s.y * t._localScale.y, s.z * t._localScale.z);
            }
            return s;
        }

        static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }
    }
}
