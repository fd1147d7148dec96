// Instantiate for the engine stand-in, written for this project: clones a hierarchy the way Unity does
// (each component new, serialised fields copied deep, references into the clone pointed at the clone).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    internal static class Cloner {
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation) {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is GameObject g ? g : original is Component c ? c.gameObject : null;
            if (source == null) {
                var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source.transform, map).gameObject;
            clone.name = source.name + "(Clone)";
            foreach (var pair in map) {
                if (pair.Key is Component from) CopyFields(from, pair.Value, map);
            }
            if (parent != null) {
                clone.transform.DetachFromParent();
                clone.transform.SetParentSilently(parent);
            }
            if (placed) {
                clone.transform.position = position;
                clone.transform.rotation = rotation;
            }
            World.HierarchyChanged(clone, false);
            return map[original];
        }

        private static Transform CloneTree(Transform source, Dictionary<Object, Object> map) {
            GameObject from = source.gameObject;
            var to = new GameObject(from.name);
            to.SetActiveSilently(from.activeSelf);
            to.tag = from.tag;
            to.layer = from.layer;
            map[from] = to;
            map[source] = to.transform;
            foreach (Component c in from.ComponentList) {
                if (c is Transform || c.destroyed) continue;
                Component copy = World.CreateComponent(c.GetType(), to);
                map[c] = copy;
            }
            foreach (Transform child in source.Children) {
                Transform childCopy = CloneTree(child, map);
                childCopy.SetParentSilently(to.transform);
            }
            return to.transform;
        }

        private static FieldInfo[] SerializedFields(Type type) {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
            var fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) fields.Add(f);
                }
            }
            return fieldCache[type] = fields.ToArray();
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
            foreach (FieldInfo f in SerializedFields(from.GetType())) {
                if (!Serializable(f.FieldType)) continue;
                f.SetValue(to, CloneValue(f.GetValue(from), map, 0));
            }
        }

        private static bool Serializable(Type t) {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            // A list or array of lists or arrays passes this check and is copied on cloning, while
            // Unity does not serialise nested collections.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            return t.IsSerializable || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map, int depth) {
            // A null field of a plain serialisable class stays null in the clone; Unity's
            // serialiser keeps no null for such classes and gives a default instance instead.
            if (value == null) return null;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is Object obj) return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            if (depth > 10) return null;
            if (value is Array array) {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType) {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CloneValue(item, map, depth + 1));
                return copy;
            }
            if (t.IsValueType && t.Namespace == "UnityEngine") return value;
            bool construct = !t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
            object result = construct ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            foreach (FieldInfo f in SerializedFields(t)) {
                if (Serializable(f.FieldType)) f.SetValue(result, CloneValue(f.GetValue(value), map, depth + 1));
            }
            return result;
        }
    }
}
