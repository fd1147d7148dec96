// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour, written for this project. The life
// cycle calls (Awake, OnEnable, Start, ...) and coroutines are run by World.
using System;
using System.Collections;

namespace UnityEngine {
    public class Component : Object {
        [NonSerialized] private GameObject owner;

        public GameObject gameObject {
            get { return owner; }
            internal set { owner = value; }
        }

        public Transform transform { get { return owner.transform; } }

        public override string name {
            get { return owner != null ? owner.name : base.name; }
            set { if (owner != null) owner.name = value; else base.name = value; }
        }

        public string tag {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public bool CompareTag(string tag) { return owner.CompareTag(tag); }

        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled {
            get { return m_Enabled; }
            set {
                if (value == m_Enabled) return;
                m_Enabled = value;
                World.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour {
        public Coroutine StartCoroutine(IEnumerator routine) { return World.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) {
            var m = World.FindMessage(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return World.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(IEnumerator routine) { World.StopCoroutines(this, c => c.Routine == routine); }
        public void StopCoroutine(Coroutine routine) { World.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(string methodName) { World.StopCoroutines(this, c => c.MethodName == methodName); }
        public void StopAllCoroutines() { World.StopCoroutines(this, c => true); }

    }
}
