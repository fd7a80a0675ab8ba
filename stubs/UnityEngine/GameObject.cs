// Stand-in for UnityEngine.GameObject (Unity engine): name, layer, active state, its Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private Transform _transform;
        private bool _activeSelf = true;
        internal bool isPrefab;

        public GameObject() : this("New Game Object") { }

        /// <summary>Unity's constructor with a name and components to add; the start builds its scene with it.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            _transform = rect ? new RectTransform() : new Transform();
            Attach(_transform);
            Engine.Register(_transform);
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
            }
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return _transform; } }
        /// <summary>
        /// Any int is stored here, unlike Unity, which refuses a layer outside 0 to 31 with an
        /// error and keeps the old one.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf) return false;
                Transform parent = _transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        /// <summary>True while neither this object nor a parent is a prefab kept aside for Instantiate.</summary>
        internal bool InScene
        {
            get
            {
                Transform parent = _transform.parent;
                return !isPrefab && (parent == null || parent.gameObject.InScene);
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            if (wasActive != activeInHierarchy) Engine.OnActiveChanged(this, !wasActive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (!(_transform is RectTransform)) ReplaceTransform(new RectTransform());
                return _transform;
            }
            // Attributes on the type are not read: a RequireComponent type gets nothing added with
            // it here, unlike Unity, which first adds each component the type requires.
            Component component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            Engine.OnComponentAdded(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        internal void SetTransform(Transform transform) { _transform = transform; }
        internal void SetActiveSilently(bool value) { _activeSelf = value; }

        private void ReplaceTransform(RectTransform rect)
        {
            Transform old = _transform;
            rect.CopyFrom(old);
            components[components.IndexOf(old)] = rect;
            rect.gameObject = this;
            _transform = rect;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T) return (T)(object)component;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component component in components)
            {
                if (component is T) result.Add((T)(object)component);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Inactive objects on the way up are searched too, unlike Unity's default
        /// GetComponentInParent, which returns only components on active objects;
        /// Collider2D.attachedRigidbody uses this walk.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform tr = _transform; tr != null; tr = tr.parent)
            {
                T found = tr.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component component in go.components)
            {
                if (component is T) result.Add((T)(object)component);
            }
            foreach (Transform child in go._transform.children)
            {
                Collect(child.gameObject, includeInactive, result);
            }
        }
    }
}
