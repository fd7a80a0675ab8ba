// Stand-in for Unity's Instantiate (Unity engine): copies a GameObject tree with its components. Stand-in components
// are copied whole; the game's scripts get the fields Unity would serialize (public or [SerializeField], of
// serializable types). References to objects inside the copied tree point to their copies; others stay.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original)
        {
            GameObject go = original as GameObject;
            Component component = original as Component;
            if (go == null && component == null) throw new ArgumentException("Only scene objects can be instantiated here.");
            GameObject root = go ?? component.gameObject;

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(root, map);
            copy.name = root.name + "(Clone)";
            copy.transform.position = root.transform.position;
            copy.transform.rotation = root.transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
            {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            }
            Engine.OnTreeCreated(copy);
            return go != null ? (Object)copy : map[component];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = (GameObject)Activator.CreateInstance(typeof(GameObject), true);
            copy.name = source.name;
            copy.layer = source.layer;
            copy.SetActiveSilently(source.activeSelf);
            map[source] = copy;
            foreach (Component component in source.components)
            {
                Component clone = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(clone);
                if (component is Transform) copy.SetTransform((Transform)clone);
                map[component] = clone;
            }
            Transform tr = copy.transform;
            tr.localPosition = source.transform.localPosition;
            tr.localRotation = source.transform.localRotation;
            tr.localScale = source.transform.localScale;
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParentSilently(tr);
            }
            return copy;
        }

        private static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
            {
                if (type == typeof(Transform) || type == typeof(MonoBehaviour)) continue;
                bool standIn = IsStandIn(type);
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly && !standIn) continue;
                    if (!standIn && !IsSerialized(field)) continue;
                    field.SetValue(target, CopyValue(field.GetValue(source), map));
                }
            }
        }

        private static bool IsStandIn(Type type)
        {
            string ns = type.Namespace ?? string.Empty;
            return ns.StartsWith("UnityEngine") || ns == "TMPro";
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsLiteral) return false;
            if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializable(field.FieldType);
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(type) || typeof(UnityEventBase).IsAssignableFrom(type)) return true;
            if (type.IsArray) return IsSerializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(type.GetGenericArguments()[0]);
            string ns = type.Namespace ?? string.Empty;
            if (ns.StartsWith("System")) return false;
            return ns.StartsWith("UnityEngine") || type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            Object obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            UnityEventBase unityEvent = value as UnityEventBase;
            if (unityEvent != null)
            {
                return unityEvent.CloneWith(o => { Object mapped; return o != null && map.TryGetValue(o, out mapped) ? mapped : o; });
            }
            Type type = value.GetType();
            if (type.IsArray)
            {
                Array array = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            // Instances of [Serializable] classes are returned as the same object, so the copy
            // shares them, while Unity gives the clone its own instances.
            return value;
        }
    }
}
