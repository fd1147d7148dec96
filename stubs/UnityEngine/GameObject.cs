// Stand-in for UnityEngine.GameObject, written for this project: components, tag and layer, and the
// active state through the hierarchy that drives the life cycle (see World).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal readonly List<Component> ComponentList = new List<Component>();
        private bool active = true;
        private Transform ownTransform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) {
            this.name = name;
            ownTransform = new Transform();
            ownTransform.gameObject = this;
            ComponentList.Add(ownTransform);
            World.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name) {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return ownTransform; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy {
            get {
                if (destroyed || !active) return false;
                Transform p = ownTransform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value) {
            if (value == active) return;
            bool wasActive = activeInHierarchy;
            active = value;
            World.HierarchyChanged(this, wasActive);
        }

        /// <summary>Sets the active flag without waking anything: used while cloning.</summary>
        internal void SetActiveSilently(bool value) { active = value; }

        /// <summary>
        /// Any string compares here; Unity throws when the tag is not defined in the project's tag
        /// list.
        /// </summary>
        public bool CompareTag(string other) { return tag == other; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type) {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            }
            Component c = World.CreateComponent(type, this);
            if (activeInHierarchy) World.Activate(c);
            return c;
        }

        public Component GetComponent(Type type) {
            return ComponentList.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component[] GetComponents(Type type) {
            return ComponentList.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            var found = new List<T>();
            CollectInChildren(ownTransform, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> found) {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t.Children) CollectInChildren(child, includeInactive, found);
        }

        /// <summary>
        /// Walks up from this object regardless of active state, whereas Unity's default skips
        /// components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>() {
            for (Transform t = ownTransform; t != null; t = t.parent) {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        /// <summary>
        /// Compares the whole name only; Unity's Find also accepts a path through parents separated
        /// by '/'.
        /// </summary>
        public static GameObject Find(string name) {
            return World.LiveObjects().FirstOrDefault(go => go.activeInHierarchy && go.name == name);
        }

    }
}
