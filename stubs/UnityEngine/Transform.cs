// Stand-in for UnityEngine.Transform, RectTransform, Rect and RectTransformUtility (Unity engine):
// the parent/child tree with local and world position, rotation and scale kept consistent through the parent chain.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = _parent == null ? Vector3.one : _parent.lossyScale;
                return new Vector3(s.x * _localScale.x, s.y * _localScale.y, s.z * _localScale.z);
            }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Inverse(_parent.rotation) * value; }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        internal Vector3 TransformPoint(Vector3 local)
        {
            Vector3 s = lossyScale;
            return position + rotation * new Vector3(local.x * s.x, local.y * s.y, local.z * s.z);
        }

        internal Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 s = lossyScale;
            Vector3 v = Inverse(rotation) * (world - position);
            return new Vector3(Divide(v.x, s.x), Divide(v.y, s.y), Divide(v.z, s.z));
        }

        private static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }
        private static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            _localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        /// <summary>Moves this transform under p, keeping its world position, rotation and scale.</summary>
        public void SetParent(Transform p)
        {
            if (p == _parent) return;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (_parent != null) _parent.children.Remove(this);
            _parent = p;
            if (p != null) p.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
            Vector3 s = p == null ? Vector3.one : p.lossyScale;
            _localScale = new Vector3(Divide(worldScale.x, s.x), Divide(worldScale.y, s.y), Divide(worldScale.z, s.z));
            if (wasActive != gameObject.activeInHierarchy) Engine.OnActiveChanged(gameObject, !wasActive);
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here; Unity's SetSiblingIndex also reorders root
            // objects in the scene.
            if (_parent == null) return;
            _parent.children.Remove(this);
            _parent.children.Insert(Math.Max(0, Math.Min(index, _parent.children.Count)), this);
        }

        /// <summary>Finds a descendant by a relative path of child names such as "draw/sprite".</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part) { next = child; break; }
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        internal void SetParentSilently(Transform p)
        {
            _parent = p;
            p.children.Add(this);
        }

        internal void CopyFrom(Transform other)
        {
            _parent = other._parent;
            if (_parent != null) _parent.children[_parent.children.IndexOf(other)] = this;
            children.AddRange(other.children);
            foreach (Transform child in children) child._parent = this;
            _localPosition = other._localPosition;
            _localRotation = other._localRotation;
            _localScale = other._localScale;
        }
    }

    public struct Rect
    {
        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }

        public Rect(float x, float y, float width, float height) : this()
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        /// <summary>
        /// This is just localPosition in x and y, as if the anchor reference point sat on the
        /// parent's pivot; Unity measures it from the anchor reference point, set by the anchors.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 offsetMax
        {
            // Works as Unity's offsetMax does with the pivot fixed at the centre, so a change
            // moves anchoredPosition by half of it. Example: sizeDelta (100, 40) at (0, 0) gives
            // offsetMax (50, 20); setting (60, 20) makes delta (10, 0), sizeDelta (110, 40) and
            // anchoredPosition (5, 0).
            get { return anchoredPosition + sizeDelta * 0.5f; }
            set
            {
                Vector2 delta = value - offsetMax;
                sizeDelta = sizeDelta + delta;
                anchoredPosition = anchoredPosition + delta * 0.5f;
            }
        }

        public Rect rect { get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); } }
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3 s = rect.lossyScale;
            Vector3 half = new Vector3(rect.sizeDelta.x * s.x / 2f, rect.sizeDelta.y * s.y / 2f, 0f);
            Vector3 min = rect.position - half;
            Vector3 max = rect.position + half;
            if (cam != null)
            {
                min = cam.WorldToScreenPoint(min);
                max = cam.WorldToScreenPoint(max);
            }
            return screenPoint.x >= min.x && screenPoint.x <= max.x && screenPoint.y >= min.y && screenPoint.y <= max.y;
        }
    }
}
